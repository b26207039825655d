/*
 * Window code-behind that, when its load handler runs, uses the supplied wall view model or a new
 * default one as its data context.
 */
using solraLor.XB.App.SYVENIA.SYVENIAWallFamily.ViewModels;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Views
{
    /// <summary>
    /// SYVENIAWallWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SYVENIAWallWindow
    {
        public SYVENIAWallWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the components are initialized before the view model is stored.
        /// </summary>
        public SYVENIAWallWindow(SYVENIAWallViewModel wallViewModel) : this()
        {
            _viewModel = wallViewModel;
        }

        private SYVENIAWallViewModel _viewModel;

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                DataContext = _viewModel;
            }
            else
            {
                DataContext = new SYVENIAWallViewModel();
            }
        }
    }
}
