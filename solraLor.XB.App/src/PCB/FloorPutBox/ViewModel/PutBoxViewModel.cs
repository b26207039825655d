using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCB.FloorPutBox.ViewModel
{
    /// <summary>
    /// 放置86线盒窗口的视图模型：线盒中心的定位由本次输入，其余设置保存在Settings中
    /// </summary>
    public class PutBoxViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 放置线盒的叠合板
        /// </summary>
        [Browsable(false)]
        public PCSlab PcSlab { get; set; } = new PCSlab();

        /// <summary>
        /// 放置设置
        /// </summary>
        [Browsable(false)]
        public BoxSettingViewModel Settings { get; set; } = new BoxSettingViewModel();

        /// <summary>
        /// 线盒定位 - 距左边距离
        /// </summary>
        [Browsable(true)]
        [Category("线盒定位")]
        [DisplayName("距左边距离")]
        [Description("线盒定位 - 线盒中心距板左边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double LeftDistance { get; set; }

        /// <summary>
        /// 线盒定位 - 距下边距离
        /// </summary>
        [Browsable(true)]
        [Category("线盒定位")]
        [DisplayName("距下边距离")]
        [Description("线盒定位 - 线盒中心距板下边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double BottomDistance { get; set; }
        #endregion
    }
}
