using System.Windows;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using solraLor.XB.App.PCQT.PCQTWallFamily.Shapes;
using solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.FrontView;
using solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView;
using solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.TopView;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// Interaction logic for PCQTWallWindow.xaml
    /// </summary>
    public partial class PCQTWallWindow : Window
    {
        private PCQTWallViewModel _viewModel;
        public PCQTWallWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the XAML is initialized first.
        /// </summary>
        public PCQTWallWindow(
            PCQTWallViewModel viewModel) : this()
        {
            _viewModel = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The property grid and the previews bind to DataContext, which is set here on Loaded
            // rather than in the constructor. A null model falls back to a new default one.
            if (_viewModel != null)
            {
                DataContext = _viewModel;
            }
            else
            {
                DataContext = new PCQTWallViewModel();
            }
            // 视图模型的确定、取消关闭此窗口，切换抗震等级时改此属性表的箍筋形式
            ((PCQTWallViewModel)DataContext).LoadedCmd.Execute(new object[] { this, propertyGridControl });
        }

        private void PropertyGridControl_CellValueChanged(object sender, System.EventArgs e)
        {
            ((PCQTWallViewModel)DataContext).RefreshSelectedObjectCmd.Execute();
        }
    }
}
