using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;

namespace solraLor.XB.App.PCB.FloorCutChip.ViewModel
{
    /// <summary>
    /// 板角缺口设置：四个角各自的缺口尺寸与钢筋处理，属性表编辑的对象
    /// </summary>
    public class FloorCutChipModel : BindableBase
    {
        #region 属性
        /// <summary>
        /// 左上角 - 缺口
        /// </summary>
        [Browsable(true)]
        [Category("左上角")]
        [DisplayName("缺口")]
        [Description("左上角 - 是否在左上角切缺口")]
        [ReadOnly(false)]
        public bool LeftTopShow { get => _leftTopShow; set => SetProperty(ref _leftTopShow, value); }
        /// <summary>
        /// Off by default. Only the flag, length and width of each corner raise change
        /// notification. Cut mode, extend length and enhance flag are plain properties, so bound
        /// views are not told when code changes them.
        /// </summary>
        private bool _leftTopShow;

        /// <summary>
        /// 左上角 - 长度
        /// </summary>
        [Browsable(true)]
        [Category("左上角")]
        [DisplayName("长度")]
        [Description("左上角 - 缺口沿X方向的长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int LeftTopLength { get => _leftTopLength; set => SetProperty(ref _leftTopLength, value); }
        /// <summary>
        /// Length runs along X, in mm, with a default of 200 mm.
        /// </summary>
        private int _leftTopLength = 200;

        /// <summary>
        /// 左上角 - 宽度
        /// </summary>
        [Browsable(true)]
        [Category("左上角")]
        [DisplayName("宽度")]
        [Description("左上角 - 缺口沿Y方向的宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int LeftTopWidth { get => _leftTopWidth; set => SetProperty(ref _leftTopWidth, value); }
        /// <summary>
        /// Width runs along Y, in mm, with a default of 200 mm. The default notch is therefore 200
        /// × 200 mm.
        /// </summary>
        private int _leftTopWidth = 200;

        /// <summary>
        /// 左上角 - 钢筋处理
        /// </summary>
        [Browsable(true)]
        [Category("左上角")]
        [DisplayName("钢筋处理")]
        [Description("左上角 - 缺口处钢筋截断或伸出搭接")]
        [ReadOnly(false)]
        public CutChipMode LeftTopCutMode { get; set; }

        /// <summary>
        /// 左上角 - 伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("左上角")]
        [DisplayName("伸出长度")]
        [Description("左上角 - 钢筋伸出缺口边的长度，0取10倍钢筋半径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int LeftTopExtendLength { get; set; }

        /// <summary>
        /// 左上角 - 加强筋
        /// </summary>
        [Browsable(true)]
        [Category("左上角")]
        [DisplayName("加强筋")]
        [Description("左上角 - 是否在缺口边添加加强筋")]
        [ReadOnly(false)]
        public bool LeftTopNeedEnhance { get; set; }

        /// <summary>
        /// 左下角 - 缺口
        /// </summary>
        [Browsable(true)]
        [Category("左下角")]
        [DisplayName("缺口")]
        [Description("左下角 - 是否在左下角切缺口")]
        [ReadOnly(false)]
        public bool LeftBottomShow { get => _leftBottomShow; set => SetProperty(ref _leftBottomShow, value); }
        /// <summary>
        /// Off by default. Same rules as the top-left corner: only the flag, length and width
        /// notify.
        /// </summary>
        private bool _leftBottomShow;

        /// <summary>
        /// 左下角 - 长度
        /// </summary>
        [Browsable(true)]
        [Category("左下角")]
        [DisplayName("长度")]
        [Description("左下角 - 缺口沿X方向的长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int LeftBottomLength { get => _leftBottomLength; set => SetProperty(ref _leftBottomLength, value); }
        /// <summary>
        /// Length runs along X with a default of 200 mm. No range is declared, so 0 or negative
        /// values are not rejected here.
        /// </summary>
        private int _leftBottomLength = 200;

        /// <summary>
        /// 左下角 - 宽度
        /// </summary>
        [Browsable(true)]
        [Category("左下角")]
        [DisplayName("宽度")]
        [Description("左下角 - 缺口沿Y方向的宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int LeftBottomWidth { get => _leftBottomWidth; set => SetProperty(ref _leftBottomWidth, value); }
        /// <summary>
        /// Width runs along Y with a default of 200 mm.
        /// </summary>
        private int _leftBottomWidth = 200;

        /// <summary>
        /// 左下角 - 钢筋处理
        /// </summary>
        [Browsable(true)]
        [Category("左下角")]
        [DisplayName("钢筋处理")]
        [Description("左下角 - 缺口处钢筋截断或伸出搭接")]
        [ReadOnly(false)]
        public CutChipMode LeftBottomCutMode { get; set; }

        /// <summary>
        /// 左下角 - 伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("左下角")]
        [DisplayName("伸出长度")]
        [Description("左下角 - 钢筋伸出缺口边的长度，0取10倍钢筋半径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int LeftBottomExtendLength { get; set; }

        /// <summary>
        /// 左下角 - 加强筋
        /// </summary>
        [Browsable(true)]
        [Category("左下角")]
        [DisplayName("加强筋")]
        [Description("左下角 - 是否在缺口边添加加强筋")]
        [ReadOnly(false)]
        public bool LeftBottomNeedEnhance { get; set; }

        /// <summary>
        /// 右上角 - 缺口
        /// </summary>
        [Browsable(true)]
        [Category("右上角")]
        [DisplayName("缺口")]
        [Description("右上角 - 是否在右上角切缺口")]
        [ReadOnly(false)]
        public bool RightTopShow { get => _rightTopShow; set => SetProperty(ref _rightTopShow, value); }
        /// <summary>
        /// Off by default. Same notification rules as the other corners.
        /// </summary>
        private bool _rightTopShow;

        /// <summary>
        /// 右上角 - 长度
        /// </summary>
        [Browsable(true)]
        [Category("右上角")]
        [DisplayName("长度")]
        [Description("右上角 - 缺口沿X方向的长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int RightTopLength { get => _rightTopLength; set => SetProperty(ref _rightTopLength, value); }
        /// <summary>
        /// Length runs along X with a default of 200 mm.
        /// </summary>
        private int _rightTopLength = 200;

        /// <summary>
        /// 右上角 - 宽度
        /// </summary>
        [Browsable(true)]
        [Category("右上角")]
        [DisplayName("宽度")]
        [Description("右上角 - 缺口沿Y方向的宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int RightTopWidth { get => _rightTopWidth; set => SetProperty(ref _rightTopWidth, value); }
        /// <summary>
        /// Width runs along Y with a default of 200 mm.
        /// </summary>
        private int _rightTopWidth = 200;

        /// <summary>
        /// 右上角 - 钢筋处理
        /// </summary>
        [Browsable(true)]
        [Category("右上角")]
        [DisplayName("钢筋处理")]
        [Description("右上角 - 缺口处钢筋截断或伸出搭接")]
        [ReadOnly(false)]
        public CutChipMode RightTopCutMode { get; set; }

        /// <summary>
        /// 右上角 - 伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("右上角")]
        [DisplayName("伸出长度")]
        [Description("右上角 - 钢筋伸出缺口边的长度，0取10倍钢筋半径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int RightTopExtendLength { get; set; }

        /// <summary>
        /// 右上角 - 加强筋
        /// </summary>
        [Browsable(true)]
        [Category("右上角")]
        [DisplayName("加强筋")]
        [Description("右上角 - 是否在缺口边添加加强筋")]
        [ReadOnly(false)]
        public bool RightTopNeedEnhance { get; set; }

        /// <summary>
        /// 右下角 - 缺口
        /// </summary>
        [Browsable(true)]
        [Category("右下角")]
        [DisplayName("缺口")]
        [Description("右下角 - 是否在右下角切缺口")]
        [ReadOnly(false)]
        public bool RightBottomShow { get => _rightBottomShow; set => SetProperty(ref _rightBottomShow, value); }
        /// <summary>
        /// Off by default. Same notification rules as the other corners. Each corner's settings are
        /// independent of the others.
        /// </summary>
        private bool _rightBottomShow;

        /// <summary>
        /// 右下角 - 长度
        /// </summary>
        [Browsable(true)]
        [Category("右下角")]
        [DisplayName("长度")]
        [Description("右下角 - 缺口沿X方向的长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int RightBottomLength { get => _rightBottomLength; set => SetProperty(ref _rightBottomLength, value); }
        /// <summary>
        /// Length runs along X with a default of 200 mm.
        /// </summary>
        private int _rightBottomLength = 200;

        /// <summary>
        /// 右下角 - 宽度
        /// </summary>
        [Browsable(true)]
        [Category("右下角")]
        [DisplayName("宽度")]
        [Description("右下角 - 缺口沿Y方向的宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int RightBottomWidth { get => _rightBottomWidth; set => SetProperty(ref _rightBottomWidth, value); }
        /// <summary>
        /// Width runs along Y with a default of 200 mm. Cut mode, extend length and enhance flag
        /// below keep their type defaults: the enum's zero value, 0 and false.
        /// </summary>
        private int _rightBottomWidth = 200;

        /// <summary>
        /// 右下角 - 钢筋处理
        /// </summary>
        [Browsable(true)]
        [Category("右下角")]
        [DisplayName("钢筋处理")]
        [Description("右下角 - 缺口处钢筋截断或伸出搭接")]
        [ReadOnly(false)]
        public CutChipMode RightBottomCutMode { get; set; }

        /// <summary>
        /// 右下角 - 伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("右下角")]
        [DisplayName("伸出长度")]
        [Description("右下角 - 钢筋伸出缺口边的长度，0取10倍钢筋半径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        public int RightBottomExtendLength { get; set; }

        /// <summary>
        /// 右下角 - 加强筋
        /// </summary>
        [Browsable(true)]
        [Category("右下角")]
        [DisplayName("加强筋")]
        [Description("右下角 - 是否在缺口边添加加强筋")]
        [ReadOnly(false)]
        public bool RightBottomNeedEnhance { get; set; }
        #endregion
    }
}
