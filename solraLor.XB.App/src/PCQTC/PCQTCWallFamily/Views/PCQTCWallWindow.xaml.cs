/*
 * A WPF dialog window that binds to a given or new view model once loaded, and closes with a true
 * result on submit.
 */
using System.Windows;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Views
{
    /// <summary>
    /// PCQTCWallWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PCQTCWallWindow : Window
    {
        private PCQTCWallViewModel _viewModel;

        public PCQTCWallWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs first.
        /// </summary>
        public PCQTCWallWindow(PCQTCWallViewModel viewModel) : this()
        {
            this._viewModel = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a view model, a fresh one is bound.
            if (this._viewModel != null)
            {
                this.DataContext = this._viewModel;
            }
            else
            {
                this.DataContext = new PCQTCWallViewModel();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            DialogResult = true;
        }
    }
}
