/*
 * Provides an extension method that searches a WPF visual tree depth-first and returns the first
 * descendant of the requested type. AutoFitCanvas uses it to find labels and text boxes.
 */
namespace solraLor.XB.App.PCB.FloorPutBox.View
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// 依赖对象助手类
    /// </summary>
    public static class DependencyObjectHelper
    {
        /// <summary>
        /// 按指定类型查找可视化树，递归子元素
        /// </summary>
        /// <typeparam name="T">指定类型</typeparam>
        /// <param name="dependencyObject">当前TreeNode</param>
        /// <returns>T</returns>
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null)
            {
                return null;
            }

            // Children are visited in order, and each child's subtree is searched before its next
            // sibling.
            var count = VisualTreeHelper.GetChildrenCount(dependencyObject);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);

                if (child is T t)
                {
                    return t;
                }

                var childResult = child.GetChildrenOfType<T>();
                if (childResult != null)
                {
                    return childResult;
                }
            }

            // Returned when no descendant matches, including for an element with no children.
            return null;
        }
    }
}
