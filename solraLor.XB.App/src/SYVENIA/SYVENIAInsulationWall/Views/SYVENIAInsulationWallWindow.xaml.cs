/*
 * Code-behind for the insulation dialog: it binds the given view model on load and closes with a
 * true result on submit.
 */
using System.Windows;

using solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.ViewModels;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.Views
{
    /// <summary>
    /// SYVENIAInsulationWallWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SYVENIAInsulationWallWindow : Window
    {
        private InsulationWallViewModel _viewModel;

        public SYVENIAInsulationWallWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent runs before the view
        /// model is stored.
        /// </summary>
        public SYVENIAInsulationWallWindow(InsulationWallViewModel viewModel) : this() => _viewModel = viewModel;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When no view model was supplied, a fresh one with default settings is bound.
            this.DataContext = _viewModel ?? new InsulationWallViewModel();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
