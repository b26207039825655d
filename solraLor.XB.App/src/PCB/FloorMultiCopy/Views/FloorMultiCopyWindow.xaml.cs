using System.Windows;
using solraLor.XB.App.PCB.FloorMultiCopy.ViewModels;

namespace solraLor.XB.App.PCB.FloorMultiCopy.Views
{
    /// <summary>
    /// FloorMultiCopyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FloorMultiCopyWindow : Window
    {
        private MultiCopyViewModel viewMode = null;

        public FloorMultiCopyWindow(MultiCopyViewModel multiCopyViewModel)
        {
            InitializeComponent();
            viewMode = multiCopyViewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this.viewMode;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            viewMode.IsConfirm = true;
            Close();
        }
    }
}
