/*
 * WPF dialog that, on load, binds to a supplied view model or builds one from the stored wall, and
 * reports a true dialog result when submitted.
 */
using System.Windows;
using System.Windows.Controls;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Views
{
    /// <summary>
    /// SecondaryBeamRebarWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SecondaryBeamRebarWindow : Window
    {
        #region Member
        private SecondaryBeamRebarViewModel _viewModel;
        PCQTWall _pcqtWall;
        #endregion


        #region Constructor
        public SecondaryBeamRebarWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before the fields
        /// are stored.
        /// </summary>
        public SecondaryBeamRebarWindow(SecondaryBeamRebarViewModel viewModel, PCQTWall pcqtWall) : this()
        {
            this._viewModel = viewModel;
            this._pcqtWall = pcqtWall;
        }
        #endregion

        #region Event
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                this.DataContext = _viewModel;
            }
            else
            {
                // Fallback when no view model was given; with the parameterless constructor,
                // _pcqtWall is still null here.
                this.DataContext = new SecondaryBeamRebarViewModel(_pcqtWall);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }
        #endregion
    }
}
