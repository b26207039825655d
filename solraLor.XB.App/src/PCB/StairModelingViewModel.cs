using DevExpress.Mvvm;
using DevExpress.Xpf.PropertyGrid;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using solraLor.XB.App.PCB.StairModeling;

namespace solraLor.XB.App.PCB
{
    /// <summary>
    /// Dialog view model for the stair modelling settings. The window closes through DialogResult,
    /// so the caller reads confirm or cancel from ShowDialog.
    /// </summary>
    public class StairModelingViewModel : ViewModelBase
    {
        /// <summary>设置参数界面与ViewModel通信接口</summary>
        public StairModelingModel Settings { get; set; } = new StairModelingModel();


        /// <summary>加载完成命令</summary>
        public DelegateCommand<object[]> LoadedCmd { get; set; }
        /// <summary>刷新PropertyGridControl控件选中项命令</summary>
        public DelegateCommand RefreshSelectedObjectCmd { get; set; }
        /// <summary>提交按钮命令</summary>
        public DelegateCommand SubmitCmd { get; set; }
        /// <summary>取消按钮命令</summary>
        public DelegateCommand CancelCmd { get; set; }

        /// <summary>深化图X轴方向（用于调整PropertyGridControl控件的Segoe UI Symbol字体显示方向）</summary>
        public Vector XVector { get; set; }
        /// <summary>深化图Y轴方向（用于调整PropertyGridControl控件的Segoe UI Symbol字体显示方向）</summary>
        public Vector YVector { get; set; }
        /// <summary>界面说明图片路径</summary>
        public BitmapImage ImagePath { get; set; }

        private Window window = null; //设置界面窗口实例
        private PropertyGridControl propertyGridControl = null; //设置参数界面属性控件实例


        /// <summary>
        /// 构造函数
        /// </summary>
        public StairModelingViewModel()
        {
            //加载完成命令
            LoadedCmd = new DelegateCommand<object[]>((object[] values) =>
            {
                // The view must pass the window first and the property grid second. Submit and
                // Cancel dereference window, so they throw if invoked before this command runs.
                window = values[0] as Window;
                propertyGridControl = values[1] as PropertyGridControl;
            });
            //刷新PropertyGridControl控件选中项命令
            RefreshSelectedObjectCmd = new DelegateCommand(() =>
            {
                RefreshSelectedObject();
            });
            //OK按钮命令
            SubmitCmd = new DelegateCommand(() =>
            {
                // Setting DialogResult only works for a window shown with ShowDialog. It already
                // closes the window, and the Close call follows it.
                window.DialogResult = true;
                window.Close();
            });
            //Cancel按钮命令
            CancelCmd = new DelegateCommand(() =>
            {
                window.DialogResult = false;
                window.Close();
            });

            XVector = new Vector(1, 0); //调整PropertyGridControl控件的Segoe UI Symbol字体显示方向
            // A negative Y makes the drawing's Y axis point up on screen, since WPF Y grows
            // downward.
            YVector = new Vector(0, -1); //调整PropertyGridControl控件的Segoe UI Symbol字体显示方向
            // A relative URI is resolved against the application's base URI at load time, not
            // against this file; Revit is the application, so the URI names the add-in.
            ImagePath = new BitmapImage(new Uri("pack://application:,,,/solraLor.XB.Addin;component/Images/stairRebar.png")); //加载界面说明图片        
        }


        /// <summary>
        /// 刷新PropertyGridControl控件选中项方法
        /// </summary>
        private void RefreshSelectedObject()
        {
            // Does nothing until LoadedCmd has supplied the control.
            propertyGridControl?.InvalidateData();
        }
    }
}
