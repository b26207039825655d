/*
 * An extension method that searches a visual tree depth-first in child-index order and returns the
 * first descendant of type T. It returns null when the starting object is null or nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorModeling.Views
{
    public static class DependencyObjectHelper
    {
        /// <summary>
        /// 从控制查询出它的子级里的所有类型为T的子级
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        public static T GetChildrenOfType<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null)
            {
                return null;
            }
            else
            {
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, i);
                    // A child that is itself a T is returned before its own subtree is searched.
                    // Otherwise its descendants are searched fully before moving on to the next
                    // sibling.
                    var result = (child as T) ?? child.GetChildrenOfType<T>();
                    if (result != null)
                    {
                        return result;
                    }
                }

                return null;
            }
        }
    }
}
