/*
 * Adds tabs declared in WPF elements to Revit's shared ribbon. Register accepts either a
 * RibbonControl or any element whose logical tree contains RibbonControls, which the recursive
 * GetRibbonControl walk collects. Each control is paired with a data context and bound through
 * RibbonBindingUtils, and its tabs are then appended to ComponentManager.Ribbon. Register returns
 * false when the ribbon does not exist yet or no control was found, and the generic overload then
 * returns null instead of the new instance.
 */
using Autodesk.Windows;
using System.Collections.Generic;
using System.Windows;

namespace solraLor.XB.App.Base
{
    public static class RibbonRegisterUtils
    {
        /// <summary>
        /// 注册功能区对象
        /// </summary>
        public static T Register<T>() where T : FrameworkElement, new()
        {
            T control = new T();
            bool bl = Register(control);
            if (bl) return control;

            return default;
        }

        /// <summary>
        /// 注册功能区对象
        /// </summary>
        public static bool Register(FrameworkElement frameworkElement)
        {
            // 首先判断功能区是否存在
            var ribbon = ComponentManager.Ribbon;
            if (ribbon is null)
            {
                return false;
            }

            List<KeyValuePair<RibbonControl, object>> ribbons = new List<KeyValuePair<RibbonControl, object>>();
            if (frameworkElement is RibbonControl ribbonControl)
            {
                ribbons.Add(new KeyValuePair<RibbonControl, object>(ribbonControl, ribbonControl.DataContext));
            }
            else
            {
                var list1 = new List<RibbonControl>();
                frameworkElement.GetRibbonControl(ref list1);
                foreach (var item1 in list1)
                {
                    // The host element's DataContext wins, so nested controls share it; a
                    // control's own context is used only when the host has none.
                    var item2 = frameworkElement.DataContext ?? item1.DataContext;
                    ribbons.Add(new KeyValuePair<RibbonControl, object>(item1, item2));
                }
            }

            if (ribbons.Count == 0) return false;

            foreach (var item in ribbons)
            {
                // 先获取, 在执行绑定操作
                var tabs = item.Key.Tabs;
                RibbonBindingUtils.Binding(item.Key, item.Value);
                // 注册功能区选项集
                foreach (var tab in tabs)
                {
                    ribbon.Tabs.Add(tab);
                }
            }

            return true;
        }

        /// <summary>
        /// 获取控件树内的功能区对象
        /// </summary>
        private static void GetRibbonControl(this DependencyObject obj, ref List<RibbonControl> ribbons)
        {
            var iter = LogicalTreeHelper.GetChildren(obj).GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current is RibbonControl ribbonControl)
                {
                    ribbons.Add(ribbonControl);
                }

                // The walk also descends into RibbonControls themselves, so a control nested
                // inside another control is collected too.
                if (iter.Current is DependencyObject dep)
                {
                    GetRibbonControl(dep, ref ribbons);
                }
            }
        }
    }
}
