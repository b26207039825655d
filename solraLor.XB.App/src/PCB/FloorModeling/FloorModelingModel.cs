/*
 * Holds the editable settings for one precast slab: name prefix and floor range, slab size and
 * cover, concrete grade, truss rebar options, and bottom rebar in the X and Y directions. The
 * component-model attributes give each property a group, caption, hint and display format for a
 * property grid, with Range attributes carrying the bounds in millimetres. Most values are plain
 * auto-properties. The two rebar-form properties keep a backing field instead, and on each
 * assignment they ask AttributeUtils to show or hide the extension-length and hook properties of
 * the matching bar ends. Defaults come partly from property initializers and partly from the
 * constructor.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.Utilities.CommonUtils;

namespace solraLor.XB.App.PCB.FloorModeling
{
    /// <summary>
    /// A fresh instance starts from usable values, a 3000 x 1200 x 60 slab with 15 cover, so a grid
    /// bound to it shows figures rather than zeros.
    /// </summary>
    public class FloorModelingModel
    {
        #region 私有方法
        /// <summary>
        /// Backing field for SteelBarExtendMode_X. Writing it directly skips the visibility calls
        /// in the property setter, so assign through the property when the grid must follow the
        /// change.
        /// </summary>
        private SteelBarExtendModeOptions_X _SteelBarExtendMode_X;
        /// <summary>
        /// Backing field for SteelBarExtendMode_Y, with the same rule: only the property setter
        /// updates which Y-end rows are shown.
        /// </summary>
        private SteelBarExtendModeOptions_Y _SteelBarExtendMode_Y;
        #endregion

        #region 属性
        /// <summary>
        /// 族设置 - 名称前缀
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("名称前缀")]
        [Description("族设置 - 名称前缀")]
        [ReadOnly(false)]
        [DisplayFormat(NullDisplayText = "点击输入")] //DisplayFormat 属性
        public string Prefix { get; set; } = "PCB";

        /// <summary>
        /// 族设置 - 楼板名称
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("楼板名称")]
        [Description("族设置 - 楼板名称")]
        [ReadOnly(false)]
        [DisplayFormat(NullDisplayText = "点击输入")] //DisplayFormat 属性
        public string FloorName { get; set; }

        /// <summary>
        /// 族设置 - 受力筋方向
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("受力筋方向")]
        [Description("族设置 - 受力筋方向")]
        [ReadOnly(false)]
        public RebarDirection ForceDirection { get; set; } = RebarDirection.X;

        /// <summary>
        /// 族设置 - 楼层
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("楼层")]
        [Description("族设置 - 楼层")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        public int Leve_Start { get; set; }

        /// <summary>
        /// 族设置 - ~
        /// </summary>
        [Browsable(false)]
        [Category("族设置")]
        [DisplayName("~")]
        [Description("族设置 - ~")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        public int Leve_End { get; set; }

        /// <summary>
        /// 楼板设置 - 楼板长度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("X方向长度")]
        [Description("楼板设置 - 楼板长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(500, 5000)]
        public int FloorLength { get; set; }

        /// <summary>
        /// 楼板设置 - 楼板宽度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("Y方向长度")]
        [Description("楼板设置 - 楼板宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(500, 5000)]
        public int FloorWidth { get; set; }

        /// <summary>
        /// 楼板设置 - 楼板厚度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("楼板厚度")]
        [Description("楼板设置 - 楼板厚度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(10, 100)]
        public int FloorThickness { get; set; }

        /// <summary>
        /// 楼板设置 - 楼板保护层厚度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("保护层厚度")]
        [Description("楼板设置 - 楼板保护层厚度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(10, 100)]
        public int FloorProtectThickness { get; set; }

        /// <summary>
        /// 楼板设置 - 混凝土强度等级
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("混凝土强度等级")]
        [Description("楼板设置 - 混凝土强度等级")]
        [ReadOnly(false)]
        public ConcreteGrade SlabConcreteGrade { get; set; }

        /// <summary>
        /// 桁架筋设置 - 桁架筋高度
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋高度")]
        [Description("桁架筋设置 - 桁架筋高度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(20, 200)]
        public int TrussHeight { get; set; } = 85;

        /// <summary>
        /// 桁架筋设置 - 桁架筋间距
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋间距")]
        [Description("桁架筋设置 - 桁架筋间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(100, 1000)]
        public int TrussSpacing { get; set; } = 600;

        /// <summary>
        /// 桁架筋设置 - 桁架筋宽度
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋宽度")]
        [Description("桁架筋设置 - 桁架筋宽度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        public TrussWidthOption TrussWidthType { get; set; }

        /// <summary>
        /// 桁架筋设置 - 桁架筋方向
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋方向")]
        [Description("桁架筋设置 - 桁架筋方向")]
        [ReadOnly(false)]
        public RebarDirection ThrussDiretion { get; set; } = RebarDirection.X;

        /// <summary>
        /// 桁架筋设置 - 桁架筋上弦筋直径
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋上弦筋直径")]
        [Description("桁架筋设置 - 桁架筋上弦筋直径")]
        [ReadOnly(false)]
        public TrussTopRebarDiameterType TopRebarDiameterType { get; set; }

        /// <summary>
        /// X方向底筋 - 直径
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("直径")]
        [Description("X方向底筋 - 直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(6, 40)]
        public int Diameter_X { get; set; } = 8;

        /// <summary>
        /// X方向底筋 - 间距
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("间距")]
        [Description("X方向底筋 - 间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(100, 800)]
        public int Spacing_X { get; set; } = 200;

        /// <summary>
        /// X方向底筋 - 首道距边
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("首道距边")]
        [Description("X方向底筋 - 首道距边")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(10, 100)]
        public int FirstSideSpacing_X { get; set; } = 30;


        /// <summary>
        /// X方向底筋 - 左端伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("左端伸出长度")]
        [Description("X方向底筋 - 左端伸出长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(0, 1000)]
        public int LeftExtendLength { get; set; } = 200;

        /// <summary>
        /// X方向底筋 - 钢筋形式
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("钢筋形式")]
        [Description("X方向底筋 - 钢筋形式")]
        [ReadOnly(false)]
        [DefaultValue(SteelBarExtendModeOptions_X.Both)]
        public SteelBarExtendModeOptions_X SteelBarExtendMode_X
        {
            get
            {
                return _SteelBarExtendMode_X;
            }

            // Each assignment, even one with the current value, stores the field and then
            // recomputes all four X-end visibilities; there is no early exit for an unchanged
            // value.
            set 
            { 
                // The field is stored before the visibility calls, so anything those calls read
                // back through the getter already sees the new mode.
                _SteelBarExtendMode_X = value;
                // Each flag is a plain comparison. Both and Left show the left-end length and
                // hook, and any other value hides them. For example, assigning Right makes the two
                // left flags false and the two right flags true, so only the right-end rows stay
                // visible.
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.LeftExtendLength), value == SteelBarExtendModeOptions_X.Both || value == SteelBarExtendModeOptions_X.Left);
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.LeftBendHook), value == SteelBarExtendModeOptions_X.Both || value == SteelBarExtendModeOptions_X.Left);
                // Mirror of the left-end rule: the right-end length and hook are shown for Both or
                // Right and hidden for any other value.
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.RightExtendLengt), value == SteelBarExtendModeOptions_X.Both || value == SteelBarExtendModeOptions_X.Right);
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.RightBendHook), value == SteelBarExtendModeOptions_X.Both || value == SteelBarExtendModeOptions_X.Right);
            }
        }

        /// <summary>
        /// X方向底筋 - 左端弯钩
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("左端弯钩")]
        [Description("X方向底筋 - 左端弯钩")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        public bool LeftBendHook { get; set; }

        /// <summary>
        /// X方向底筋 - 右端伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("右端伸出长度")]
        [Description("X方向底筋 - 右端伸出长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(0, 1000)]
        public int RightExtendLengt { get; set; } = 200;

        /// <summary>
        /// X方向底筋 - 右端弯钩
        /// </summary>
        [Browsable(true)]
        [Category("X方向底筋")]
        [DisplayName("右端弯钩")]
        [Description("X方向底筋 - 右端弯钩")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        public bool RightBendHook { get; set; }

        /// <summary>
        /// Y方向底筋 - 直径
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("直径")]
        [Description("Y方向底筋 - 直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(6, 40)]
        public int Diameter_Y { get; set; } = 8;

        /// <summary>
        /// Y方向底筋 - 间距
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("间距")]
        [Description("Y方向底筋 - 间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(0, 500)]
        public int Spacing_Y { get; set; } = 200;

        /// <summary>
        /// Y方向底筋 - 首道距边
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("首道距边")]
        [Description("Y方向底筋 - 首道距边")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(0, 100)]
        public int FirstSideSpacing_Y { get; set; } = 30;

        /// <summary>
        /// Y方向底筋 - 上端伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("上端伸出长度")]
        [Description("Y方向底筋 - 上端伸出长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(0, 800)]
        public int BottomExtendLength { get; set; } = 200;

        /// <summary>
        /// Y方向底筋 - 钢筋形式
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("钢筋形式")]
        [Description("Y方向底筋 - 钢筋形式")]
        [ReadOnly(false)]
        [DefaultValue(SteelBarExtendModeOptions_X.Both)]
        public SteelBarExtendModeOptions_Y SteelBarExtendMode_Y
        {
            get
            {
                return _SteelBarExtendMode_Y;
            }

            // Like the X setter, each assignment stores the field and then recomputes all four
            // Y-end visibilities, whether or not the value changed.
            set
            {
                _SteelBarExtendMode_Y = value;
                // The Y ends are paired by property name, not by caption. Bottom (and Both) shows
                // TopExtendLength and TopBendHook, whose captions read lower end. Assigning Top
                // hides these two rows.
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.TopExtendLength), value == SteelBarExtendModeOptions_Y.Both || value == SteelBarExtendModeOptions_Y.Bottom);
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.TopBendHook), value == SteelBarExtendModeOptions_Y.Both || value == SteelBarExtendModeOptions_Y.Bottom);
                // Top (and Both) shows BottomExtendLength and BottomBendHook, captioned upper end;
                // assigning Bottom hides them, so Both is the only value that keeps all four Y-end
                // rows visible.
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.BottomExtendLength), value == SteelBarExtendModeOptions_Y.Both || value == SteelBarExtendModeOptions_Y.Top);
                AttributeUtils.SetPropertyVisibility<FloorModelingModel>(AttributeUtils.GetPropertyName<FloorModelingModel>(m => m.BottomBendHook), value == SteelBarExtendModeOptions_Y.Both || value == SteelBarExtendModeOptions_Y.Top);
            }
        }

        /// <summary>
        /// Y方向底筋 - 上端弯钩
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("上端弯钩")]
        [Description("Y方向底筋 - 上端弯钩")]
        [ReadOnly(false)]
        public bool BottomBendHook { get; set; }

        /// <summary>
        /// Y方向底筋 - 下端伸出长度
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("下端伸出长度")]
        [Description("Y方向底筋 - 下端伸出长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")] //DisplayFormat 属性
        [Range(0, 800)]
        public int TopExtendLength { get; set; } = 200;

        /// <summary>
        /// Y方向底筋 - 下端弯钩
        /// </summary>
        [Browsable(true)]
        [Category("Y方向底筋")]
        [DisplayName("下端弯钩")]
        [Description("Y方向底筋 - 下端弯钩")]
        [ReadOnly(false)]
        public bool TopBendHook { get; set; }
        #endregion

        /// <summary>
        /// Sets the defaults that have no property initializer. FloorLength 3000 exceeds FloorWidth
        /// 1200, which agrees with the X default of ThrussDiretion under the rule the view model
        /// applies whenever either size is edited. Neither rebar-form property is assigned here, so
        /// each field keeps its enum type's default value, and the setter with its visibility calls
        /// first runs only when something assigns it.
        /// </summary>
        public FloorModelingModel()
        {
            // 3000 and 1200 lie inside the 500 to 5000 range declared on the two size properties;
            // 60 and 15 lie inside the 10 to 100 range of thickness and cover.
            FloorLength = 3000;
            FloorWidth = 1200;
            FloorThickness = 60;
            FloorProtectThickness = 15;
            // Grade, top chord diameter and truss width are set explicitly here instead of being
            // left at each enum's default value.
            SlabConcreteGrade = ConcreteGrade.C30;
            TopRebarDiameterType = TrussTopRebarDiameterType.D12;
            TrussWidthType = TrussWidthOption.W80;
            // Start and end floor both begin at 1. Leve_End is marked not browsable, so the grid
            // never shows it and it keeps this value unless code assigns it.
            Leve_Start = 1;
            Leve_End = 1;
        }
    }
}
