/*
 * Searches the visual tree below a DependencyObject depth-first and returns the first descendant
 * assignable to T, or null when nothing matches or the starting object is null.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCF.Views
{
    public static class DependencyObjectHelper
    {
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null) return null;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                // Retrieve child visual at specified index value.
                var childVisual = (DependencyObject)VisualTreeHelper.GetChild(dependencyObject, i);
                // A child that matches is returned before its own subtree is searched, and a
                // sibling's whole subtree is searched before the next sibling is looked at.
                var child = childVisual as T ?? childVisual.GetChildrenOfType<T>();
                if (child != null)
                    return child;
            }
            return null;
        }
    }
}
