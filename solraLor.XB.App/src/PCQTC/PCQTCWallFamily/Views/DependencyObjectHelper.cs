/*
 * Depth-first search for the first descendant of type T, testing each child before its own
 * descendants; returns null when nothing matches or the start is null, and never tests the start
 * object itself.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Views
{
    public static class DependencyObjectHelper
    {
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null)
            {
                return default(T);
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                var result = (child as T) ?? child.GetChildrenOfType<T>();
                if (result != null)
                {
                    return result;
                }
            }
            return default(T);
        }
    }
}
