/*
 * Extension method that searches an element's visual tree for the first descendant of a given
 * type.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    public static class DependencyObjectHelper
    {
        /// <summary>
        /// 查找当前控件的子级中的控件
        /// </summary>
        /// <typeparam name="T">控件类型</typeparam>
        /// <param name="dependencyObject">控件</param>
        /// <returns>找到和指定类型相同的控件</returns>
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null) return null;
            var childCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
            for (var i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                // The search is depth-first, pre-order: a child is tested before its own subtree,
                // and a whole subtree is searched before the next sibling. The first match in that
                // order wins, and the starting element itself is never tested.
                var result = child as T ?? GetChildrenOfType<T>(child);

                if (result != null) return result;
            }
            return null;
        }
    }
}
