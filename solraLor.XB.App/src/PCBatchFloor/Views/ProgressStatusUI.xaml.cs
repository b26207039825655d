/*
 * Progress window for batch creation driven from the UI thread. The caller reports each step
 * through UpdateStatus, checks ProcessCancelled to stop, and calls JobCompleted to close the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace solraLor.XB.App.PCBatchFloor.Views
{
    /// <summary>
    /// 批量创建进度窗体：ContentRendered中执行创建，每完成一个更新进度
    /// </summary>
    public partial class ProgressStatusUI : Window
    {
        public ProgressStatusUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 是否点击了取消
        /// </summary>
        public bool ProcessCancelled { get; private set; }

        /// <summary>
        /// 更新进度文字与百分比
        /// </summary>
        public void UpdateStatus(string status, int percentage)
        {
            StatusText.Text = status;
            // The percentage is written straight to the bar's Value, so its meaning follows the
            // bar's own range.
            StatusBar.Value = percentage;
            // 创建在界面线程中执行，处理挂起的消息使进度刷新、取消按钮可点
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }

        /// <summary>
        /// 完成，关闭窗体
        /// </summary>
        public void JobCompleted()
        {
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only sets the flag. The work stops only when the caller checks it.
            ProcessCancelled = true;
        }
    }
}
