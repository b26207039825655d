/*
 * Binds the window to an AddedRebarViewModel when it loads, using the one given to the constructor
 * or else a new one. Submit sets DialogResult to true, which closes a window opened with
 * ShowDialog and reports acceptance.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using solraLor.XB.App.PCB.FloorAddedRebar.ViewModels;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCB.FloorAddedRebar.Views {
    /// <summary>
    /// AddedRebarWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddedRebarWindow
    {
        private AddedRebarViewModel _viewModel;

        public AddedRebarWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent first; the model is only stored here and
        /// bound on load.
        /// </summary>
        public AddedRebarWindow(AddedRebarViewModel viewModel)
            : this()
        {
            _viewModel = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null) {
                DataContext = _viewModel;
            }
            else {
                // Used after the parameterless constructor, so bindings still get a context.
                DataContext = new AddedRebarViewModel();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
