using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCB.FloorOpening.ViewModel
{
    /// <summary>
    /// 楼板开洞窗口的视图模型：洞口位置由本次输入，其余设置保存在Settings中
    /// </summary>
    public class FloorOpeningViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 开洞的叠合板
        /// </summary>
        [Browsable(false)]
        public PCSlab PcSlab { get; set; } = new PCSlab();

        /// <summary>
        /// 开洞设置
        /// </summary>
        [Browsable(false)]
        public FloorOpeningModel Settings { get; set; } = new FloorOpeningModel();

        /// <summary>
        /// 洞口定位 - 距左边距离
        /// </summary>
        [Browsable(true)]
        [Category("洞口定位")]
        [DisplayName("距左边距离")]
        [Description("洞口定位 - 距左边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double LeftDistance { get => _leftDistance; set => SetProperty(ref _leftDistance, value); }
        private double _leftDistance;

        /// <summary>
        /// 洞口定位 - 距下边距离
        /// </summary>
        [Browsable(true)]
        [Category("洞口定位")]
        [DisplayName("距下边距离")]
        [Description("洞口定位 - 距下边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double BottomDistance { get => _bottomDistance; set => SetProperty(ref _bottomDistance, value); }
        private double _bottomDistance;
        #endregion
    }
}
