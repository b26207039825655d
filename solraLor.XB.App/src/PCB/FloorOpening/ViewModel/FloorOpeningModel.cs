using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;

namespace solraLor.XB.App.PCB.FloorOpening.ViewModel
{
    /// <summary>
    /// 开洞设置：属性表编辑的对象，命令以文档数据保存上一次的值
    /// </summary>
    public class FloorOpeningModel : BindableBase
    {
        #region 属性
        /// <summary>
        /// 洞口设置 - 洞口类型
        /// </summary>
        [Browsable(true)]
        [Category("洞口设置")]
        [DisplayName("洞口类型")]
        [Description("洞口设置 - 洞口类型")]
        [ReadOnly(false)]
        public ShapeType OpeningType { get => _openingType; set => SetProperty(ref _openingType, value); }
        private ShapeType _openingType = ShapeType.Rectangle;

        /// <summary>
        /// 洞口设置 - 矩形尺寸
        /// </summary>
        [Browsable(true)]
        [Category("洞口设置")]
        [DisplayName("矩形尺寸")]
        [Description("洞口设置 - 矩形尺寸")]
        [ReadOnly(false)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RectangleOpeningSize RectangleSize { get; set; } = new RectangleOpeningSize();

        /// <summary>
        /// 洞口设置 - 圆形尺寸
        /// </summary>
        [Browsable(true)]
        [Category("洞口设置")]
        [DisplayName("圆形尺寸")]
        [Description("洞口设置 - 圆形尺寸")]
        [ReadOnly(false)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CircleOpeningSize CircleSize { get; set; } = new CircleOpeningSize();

        /// <summary>
        /// 钢筋设置 - 是否切断钢筋
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("切断钢筋")]
        [Description("钢筋设置 - 是否切断洞口处的底筋和桁架筋")]
        [ReadOnly(false)]
        public bool IsCutRebar { get; set; } = true;

        /// <summary>
        /// 钢筋设置 - 是否添加加强筋
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("添加加强筋")]
        [Description("钢筋设置 - 是否在洞口周边添加加强筋")]
        [ReadOnly(false)]
        public bool NeedEnhance { get; set; } = true;
        #endregion
    }

    /// <summary>
    /// 矩形洞口尺寸
    /// </summary>
    public class RectangleOpeningSize : BindableBase
    {
        [Browsable(true)]
        [DisplayName("长度")]
        [Description("矩形尺寸 - 长度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public int Length { get => _length; set => SetProperty(ref _length, value); }
        private int _length = 300;

        [Browsable(true)]
        [DisplayName("宽度")]
        [Description("矩形尺寸 - 宽度")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public int Width { get => _width; set => SetProperty(ref _width, value); }
        private int _width = 300;

        public override string ToString() => Length + "×" + Width;
    }

    /// <summary>
    /// 圆形洞口尺寸
    /// </summary>
    public class CircleOpeningSize : BindableBase
    {
        [Browsable(true)]
        [DisplayName("半径")]
        [Description("圆形尺寸 - 半径")]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [ReadOnly(false)]
        public int Radius { get => _radius; set => SetProperty(ref _radius, value); }
        private int _radius = 100;

        public override string ToString() => "R" + Radius;
    }
}
