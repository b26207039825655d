/*
 * Walks every tab, panel and item of a ribbon and makes each RibbonButton without a parameter pass
 * itself as its command parameter.
 */
using Autodesk.Windows;

namespace solraLor.XB.App.Base
{
    /// <summary>
    /// 功能区绑定
    /// </summary>
    public static class RibbonBindingUtils
    {
        /// <summary>
        /// 功能区按钮执行命令时把按钮自身交给命令，命令据此控制按钮状态
        /// </summary>
        public static void Binding(RibbonControl ribbonControl, object dataContext)
        {
            foreach (var tab in ribbonControl.Tabs)
            {
                foreach (var panel in tab.Panels)
                {
                    foreach (var item in panel.Source.Items)
                    {
                        // A parameter that is already set is kept. Only items directly in a
                        // panel's source are visited, not buttons inside nested containers.
                        if (item is RibbonButton button && button.CommandParameter is null)
                        {
                            button.CommandParameter = button;
                        }
                    }
                }
            }
        }
    }
}
