/*
 * Level selection window that binds directly to the given LevelViewModel. It reports confirmation
 * by setting IsConfirm before closing.
 */
using System.Windows;

namespace solraLor.XB.App.PCLevel.View
{
    /// <summary>
    /// 选择楼层 窗体
    /// </summary>
    public partial class LevelView : Window
    {
        private readonly LevelViewModel viewModel;

        public LevelView(LevelViewModel levelViewModel)
        {
            InitializeComponent();
            viewModel = levelViewModel;
            DataContext = viewModel;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window any other way leaves IsConfirm unchanged.
            viewModel.IsConfirm = true;
            Close();
        }
    }
}
