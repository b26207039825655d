// Stand-in for the Revit host's ribbon (AdWindows), not that library: the host's ribbon control
// with its tabs, panels and buttons. A button click calls its CommandHandler with CommandParameter.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        /// <summary>
        /// Made empty on first use in this stub, unlike Revit, where the ribbon is the host's own
        /// and already holds its tabs.
        /// </summary>
        private static RibbonControl _ribbon;

        /// <summary>The host's ribbon.</summary>
        public static RibbonControl Ribbon => _ribbon ?? (_ribbon = new RibbonControl());
    }

    public partial class RibbonControl : Control
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }

    public partial class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public partial class RibbonPanelSource
    {
        public string Title { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public partial class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool ShowText { get; set; }
    }

    public partial class RibbonButton : RibbonItem
    {
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }
}
