/*
 * Code-behind for a WPF window that edits stair settings in a DevExpress property grid. On load it
 * binds the supplied view model, or a new one, and hands the window and grid to its loaded
 * command; each grid edit runs its refresh command.
 */
using DevExpress.Xpf.Core.Native;
using System.Windows;
using System.Windows.Controls;

namespace solraLor.XB.App.PCB {
    /// <summary>
    /// 添加梯子 窗体
    /// </summary>
    public partial class StairModelingWindow : Window {

        /// <summary>
        /// Null when built with the parameterless constructor, so Window_Loaded then creates a new
        /// view model.
        /// </summary>
        private StairModelingViewModel viewMode = null;

        public StairModelingWindow() {
            InitializeComponent();
        }
        public StairModelingWindow(StairModelingViewModel stairWiewModel) {
            InitializeComponent();
            this.viewMode = stairWiewModel;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (this.viewMode != null) {
                this.DataContext = this.viewMode;

            } else {
                this.DataContext = new StairModelingViewModel();

            }
            // 确定、取消由视图模型关闭窗口：先把窗口和属性控件交给它
            (this.DataContext as StairModelingViewModel).LoadedCmd.Execute(new object[] { this, this.propertyGridControl });
        }

        /// <summary>
        /// Relies on Window_Loaded having already set DataContext to a StairModelingViewModel.
        /// </summary>
        private void PropertyGridControl_CellValueChanged(object sender, System.EventArgs e) {
            (this.DataContext as StairModelingViewModel).RefreshSelectedObjectCmd.Execute();
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e) {
            // Finds the ButtonEdit hosting the clicked button; without one the click does nothing.
            var buttonEdit= LayoutHelper.FindLayoutOrVisualParentObject<DevExpress.Xpf.Editors.ButtonEdit>(sender as DependencyObject, true, null);
            if (buttonEdit != null) {
                var fileDlg = new System.Windows.Forms.OpenFileDialog();
                // Cancelling the dialog leaves the editor value unchanged.
                if (fileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    buttonEdit.EditValue = fileDlg.FileName;

                }
            }
        }
    }
}
