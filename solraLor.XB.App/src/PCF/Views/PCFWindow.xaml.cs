using System.Windows;
using solraLor.XB.App.PCF.ViewModels;

namespace solraLor.XB.App.PCF.Views
{
    /// <summary>
    /// PCFWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PCFWindow : Window
    {
        private PCFViewModel _viewModel;

        public PCFWindow()
        {
            InitializeComponent();
        }

        public PCFWindow(PCFViewModel viewModel) : this()
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// DataContext is set on load; without a view model a default one is used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = _viewModel ?? new PCFViewModel();
        }

        /// <summary> 确定：关闭窗口并返回 true；取消按钮关闭时返回 false </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
