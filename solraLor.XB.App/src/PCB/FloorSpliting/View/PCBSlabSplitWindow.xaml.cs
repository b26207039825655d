using System.Windows;
using solraLor.XB.App.PCB.FloorSpliting.ViewModel;

namespace solraLor.XB.App.PCB.FloorSpliting.View
{
    /// <summary>
    /// PCBSlabSplitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PCBSlabSplitWindow : Window
    {
        private PCSlabSplitViewModel viewMode = null;

        public PCBSlabSplitWindow(PCSlabSplitViewModel pcSlabSplitViewModel)
        {
            InitializeComponent();
            viewMode = pcSlabSplitViewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this.viewMode;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
