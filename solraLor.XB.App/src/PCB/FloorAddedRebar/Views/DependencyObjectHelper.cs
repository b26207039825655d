/*
 * Depth-first search of the WPF visual tree below an element. It returns the first descendant of
 * type T in pre-order, or null when the element is null or nothing matches; the element itself is
 * never tested.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorAddedRebar.Views
{
    public static class DependencyObjectHelper
    {
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                var result = child as T ?? GetChildrenOfType<T>(child);
                if (result != null) return result;
            }

            return null;
        }
    }
}
