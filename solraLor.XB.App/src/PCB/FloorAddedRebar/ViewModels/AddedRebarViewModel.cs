using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCB.FloorAddedRebar.ViewModels
{
    /// <summary>
    /// 添加楼板辅强筋窗口的视图模型：配筋区域由距四边的距离给出（mm），其余设置保存在Settings中
    /// </summary>
    public class AddedRebarViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 添加钢筋的叠合板
        /// </summary>
        [Browsable(false)]
        public PCSlab PcSlab { get; set; } = new PCSlab();

        /// <summary>
        /// 辅强筋设置
        /// </summary>
        [Browsable(false)]
        public AddedRebarModel Settings { get; set; } = new AddedRebarModel();

        /// <summary>
        /// 左右伸出筋的最大长度，画布上板的X偏移
        /// </summary>
        [Browsable(false)]
        public double MaxLeftLength { get; set; }

        /// <summary>
        /// 上下伸出筋的最大长度，画布上板的Y偏移
        /// </summary>
        [Browsable(false)]
        public double MaxBottomLength { get; set; }

        /// <summary>
        /// 配筋区域 - 距左边距离
        /// </summary>
        [Browsable(true)]
        [Category("配筋区域")]
        [DisplayName("距左边距离")]
        [Description("配筋区域 - 距左边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double LeftDistance { get => _leftDistance; set => SetProperty(ref _leftDistance, value); }
        /// <summary>
        /// All four distances default to 0. Left and Bottom are measured from the slab's left and
        /// bottom edges.
        /// </summary>
        private double _leftDistance;

        /// <summary>
        /// 配筋区域 - 距下边距离
        /// </summary>
        [Browsable(true)]
        [Category("配筋区域")]
        [DisplayName("距下边距离")]
        [Description("配筋区域 - 距下边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double BottomDistance { get => _bottomDistance; set => SetProperty(ref _bottomDistance, value); }
        /// <summary>
        /// Bottom and Top both measure from the slab's bottom edge, so the area height is Top minus
        /// Bottom.
        /// </summary>
        private double _bottomDistance;

        /// <summary>
        /// 配筋区域 - 右边距板左边距离
        /// </summary>
        [Browsable(true)]
        [Category("配筋区域")]
        [DisplayName("右边距左边距离")]
        [Description("配筋区域 - 右边距板左边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double RightDistance { get => _rightDistance; set => SetProperty(ref _rightDistance, value); }
        /// <summary>
        /// Right is measured from the slab's left edge, not its right edge. On a 3000 mm slab, an
        /// area from 500 to 2500 mm means Left 500 and Right 2500, i.e. 2000 mm wide.
        /// </summary>
        private double _rightDistance;

        /// <summary>
        /// 配筋区域 - 上边距板下边距离
        /// </summary>
        [Browsable(true)]
        [Category("配筋区域")]
        [DisplayName("上边距下边距离")]
        [Description("配筋区域 - 上边距板下边距离")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public double TopDistance { get => _topDistance; set => SetProperty(ref _topDistance, value); }
        /// <summary>
        /// Top is measured from the slab's bottom edge. An area from 300 to 1800 mm means Bottom
        /// 300 and Top 1800, i.e. 1500 mm high.
        /// </summary>
        private double _topDistance;
        #endregion
    }
}
