using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.StairModeling.View {
    public static class DependencyObjectHelper {
        /// <summary>
        /// Searches the visual tree below an element, depth first, for the first descendant of type
        /// T; AutoFitCanvas uses it to find text inside its controls.
        /// </summary>
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject {
            if(dependencyObject == null)
                return null;
            for(var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++) {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                // Each child is tested itself, then its subtree, before the next sibling. The
                // starting element is never tested, and null input or no match yields null.
                var result = (child as T) ?? GetChildrenOfType<T>(child);
                if(result != null)
                    return result;
            }
            return null;
        }
    }
}
