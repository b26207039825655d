/*
 * Code-behind of the add-secondary-beam dialog. The view model passed to the constructor becomes
 * the DataContext when the window loads, or a fresh empty one if none was passed. Submit sets
 * DialogResult to true, which closes a window opened with ShowDialog.
 */
using System.Windows;
using solraLor.XB.App.PCQTCommon.SecondaryBeam.ViewModels;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeam.Views
{
    /// <summary>
    /// SecondaryBeamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SecondaryBeamWindow : Window
    {
        private SecondaryBeamViewModel _viewModel;

        public SecondaryBeamWindow()
        {
            InitializeComponent();
        }

        public SecondaryBeamWindow(SecondaryBeamViewModel viewModel) : this()
        {
            _viewModel = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = _viewModel ?? new SecondaryBeamViewModel();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
