/*
 * Extension method that searches a visual tree depth-first for the first descendant of a given
 * type.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorOpening.View
{
    public static class DependencyObjectHelper
    {
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject is null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(dependencyObject, i);
                // The first child's whole subtree is searched before later siblings. The result is
                // null for null input or when nothing matches.
                T parentObject = child as T ?? GetChildrenOfType<T>(child);
                if (parentObject != null)
                {
                    return parentObject;
                }
            }
            return null;
        }
    }
}
