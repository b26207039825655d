/*
 * A dialog window for the beam bottom rebar view model. It binds either the view model passed to
 * its constructor or a new default one when it loads, and it reports acceptance through
 * DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using solraLor.XB.DB;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Views
{
    /// <summary>
    /// BeamBottomRebarWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BeamBottomRebarWindow : Window
    {
        private BeamBottomRebarViewModel _viewModel = null;
        public BeamBottomRebarWindow()
        {
            InitializeComponent();
        }

        public BeamBottomRebarWindow(BeamBottomRebarViewModel viewModel) : this()
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// The DataContext is assigned here, not in the constructor, so bindings resolve only after
        /// load. With the parameterless constructor, _viewModel stays null and a fresh default view
        /// model is bound.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                this.DataContext = _viewModel;
            }
            else
            {
                this.DataContext = new BeamBottomRebarViewModel();
            }
        }

        /// <summary>
        /// Setting DialogResult to true closes a window opened with ShowDialog, and that call then
        /// returns true.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
