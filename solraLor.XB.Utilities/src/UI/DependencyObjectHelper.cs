/*
 * Finds the first descendant of type T in a WPF visual tree by depth-first search, returning null
 * for a null start object or when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.Utilities.UI
{
    public static class DependencyObjectHelper
    {
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject)
            where T : DependencyObject
        {
            if (dependencyObject == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                // Each child is tested, then its whole subtree, before the next sibling, so a deep
                // match under an earlier child wins; the start object itself is never returned.
                var result = (child as T) ?? GetChildrenOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
