/*
 * Holds the parameters for a precast stair: family naming, stair geometry, platform and groove
 * options, and rebar sizes. Each property carries attributes that give its property-grid category,
 * label, display format and allowed range. Nine geometry properties keep a backing field and call
 * Notify from their setter, so a bound view hears when they change. The remaining properties are
 * auto-properties and raise nothing when set. No setter checks its Range, so any int is stored,
 * and the bounds matter only to code that reads the attributes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.Utilities.UI;
namespace solraLor.XB.App.PCB.StairModeling {
    /// <summary>
    /// Each instance is one mutable parameter set, and the defaults below already describe a
    /// complete stair with no user input, e.g. height 1700 over 8 steps of width 260.
    /// </summary>
    public class StairModelingModel : PropertyChangedNotify {
        // 预览所画的尺寸改变时通知界面
        private int _stairHeight = 1700;
        private int _stairWidth = 1200;
        private int _stairLength = 2910;
        private int _stairThickness = 120;
        private int _stepFloorWidth = 260;
        private int _stepFloorNumber = 8;
        private int _platformFloorThickness = 220;
        private PlatformJoinOptions _platformJoinMode = PlatformJoinOptions.Left;
        private int _platformJoinLength = 80;

        /// <summary>
        /// It has no initializer, so it starts null and NullDisplayText applies until a name is
        /// entered. Being an auto-property, editing it sends no change notification.
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("构件名称")]
        [Description("族设置 - 构件名称")]
        [DisplayFormat(NullDisplayText = "点击输入")]
        [ReadOnly(false)]
        public string StairName { get; set; }

        /// <summary>
        /// Unlike StairName, it starts with a fixed default, so NullDisplayText applies only if it
        /// is later set to null.
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("名称前缀")]
        [Description("族设置 - 名称前缀")]
        [DisplayFormat(NullDisplayText = "点击输入")]
        [ReadOnly(false)]
        public string Prefix { get; set; } = "PCLT";
        #region 楼梯设置
        /// <summary>
        /// DataFormatString is a custom numeric format, so 1700 reads as "1700 mm", and
        /// ApplyFormatInEditMode false leaves the raw number while editing. The setter does not
        /// apply Range 800–5000: a value of 100 would be stored and notified like any other.
        /// </summary>
        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("楼梯高度")]
        [Description("楼梯设置 - 楼梯高度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(800, 5000)]
        public int StairHeight { get => _stairHeight; set { _stairHeight = value; Notify(() => StairHeight); } }

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("楼梯宽度")]
        [Description("楼梯设置 - 楼梯宽度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(200, 2000)]
        public int StairWidth { get => _stairWidth; set { _stairWidth = value; Notify(() => StairWidth); } }

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("楼梯长度")]
        [Description("楼梯设置 - 楼梯长度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(1000, 5000)]
        public int StairLength { get => _stairLength; set { _stairLength = value; Notify(() => StairLength); } }

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("梯板厚度")]
        [Description("楼梯设置 - 梯板厚度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(60, 300)]
        public int StairThickness { get => _stairThickness; set { _stairThickness = value; Notify(() => StairThickness); } }

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("踏步宽")]
        [Description("楼梯设置 - 踏步宽")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(100, 500)]
        public int StepFloorWidth { get => _stepFloorWidth; set { _stepFloorWidth = value; Notify(() => StepFloorWidth); } }

        /// <summary>
        /// Follows the same pattern with a 个 unit suffix instead of mm, so the default 8 reads as
        /// "8 个".
        /// </summary>
        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("踏步板数量")]
        [Description("楼梯设置 - 踏步板数量")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 个", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(5, 20)]
        public int StepFloorNumber { get => _stepFloorNumber; set { _stepFloorNumber = value; Notify(() => StepFloorNumber); } }

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("平台板厚度")]
        [Description("楼梯设置 - 平台板厚度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(100, 500)]
        public int PlatformFloorThickness { get => _platformFloorThickness; set { _platformFloorThickness = value; Notify(() => PlatformFloorThickness); } }

        /// <summary>
        /// This enum property has no DisplayFormat or Range, but its setter notifies like the
        /// numeric geometry properties. Its default is Left.
        /// </summary>
        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("平台连接方式")]
        [Description("楼梯设置 - 平台连接方式")]
        [ReadOnly(false)]
        public PlatformJoinOptions PlatformJoinMode { get => _platformJoinMode; set { _platformJoinMode = value; Notify(() => PlatformJoinMode); } }

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("平台连接长度")]
        [Description("楼梯设置 - 平台连接长度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(20, 200)]
        public int PlatformJoinLength { get => _platformJoinLength; set { _platformJoinLength = value; Notify(() => PlatformJoinLength); } }
        
        /// <summary>
        /// From here to the end of the class every property is an auto-property, so changing one
        /// sends no notification from its setter.
        /// </summary>
        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("单个吊点埋件个数")]
        [Description("楼梯设置 - 单个吊点埋件个数")]
        [ReadOnly(false)]
        public EmbedmentNumberOptions EmbedmentNumber { get; set; } = EmbedmentNumberOptions.One;

        /// <summary>
        /// GrooveStyle, AntislipGroove and StepChamfer add Editable(true) alongside
        /// ReadOnly(false); both attributes mark the value as changeable.
        /// </summary>
        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("平台板通孔样式")]
        [Description("楼梯设置 - 平台板通孔样式")]
        [ReadOnly(false)]
        [Editable(true)]
        public GrooveStyleOptions GrooveStyle { get; set; } = GrooveStyleOptions.Circle;

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("踏步防滑槽样式")]
        [Description("楼梯设置 - 踏步防滑槽样式")]
        [ReadOnly(false)]
        [Editable(true)]
        public AntislipGrooveOptions AntislipGroove { get; set; } = AntislipGrooveOptions.Trapezoid;

        [Browsable(true)]
        [Category("楼梯设置")]
        [DisplayName("踏步倒角样式")]
        [Description("楼梯设置 - 踏步倒角样式")]
        [ReadOnly(false)]
        [Editable(true)]
        public StepChamferOptions StepChamfer { get; set; } = StepChamferOptions.StraightLine;
        #endregion

        #region 钢筋设置
        /// <summary>
        /// The default 20 lies within Range 10–100. Like every rebar property below, it notifies
        /// nothing on change.
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("保护层厚度")]
        [Description("钢筋设置 - 保护层厚度")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(10, 100)]
        public int ProtectiveLayerThickness { get; set; } = 20;

        /// <summary>
        /// Each numbered bar has a size property in Range 6–40. Bars 1 to 3 also have an _AT
        /// companion in Range 50–500 (defaults 150, 200, 200), while bars 6 and 7 have none.
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("1#钢筋")]
        [Description("钢筋设置 - 1#钢筋")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int SteelBar_Num1 { get; set; } = 10;

        /// <summary>
        /// Browsable(false) hides this from the property grid, so the default 150 stays unless code
        /// sets it; the grid offers only the bar size.
        /// </summary>
        [Browsable(false)]
        [Category("钢筋设置")]
        [DisplayName("1#钢筋@")]
        [Description("钢筋设置 - 1#钢筋@")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(50, 500)]
        public int SteelBar_Num1_AT { get; set; } = 150;

        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("2#钢筋")]
        [Description("钢筋设置 - 2#钢筋")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int SteelBar_Num2 { get; set; } = 10;

        [Browsable(false)]
        [Category("钢筋设置")]
        [DisplayName("2#钢筋@")]
        [Description("钢筋设置 - 2#钢筋@")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(50, 500)]
        public int SteelBar_Num2_AT { get; set; } = 200;

        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("3#钢筋")]
        [Description("钢筋设置 - 3#钢筋")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int SteelBar_Num3 { get; set; } = 8;

        [Browsable(false)]
        [Category("钢筋设置")]
        [DisplayName("3#钢筋@")]
        [Description("钢筋设置 - 3#钢筋@")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(50, 500)]
        public int SteelBar_Num3_AT { get; set; } = 200;

        /// <summary>
        /// Bar numbering jumps from 3 to 6; only the numbers declared here exist in the model.
        /// </summary>
        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("6#钢筋")]
        [Description("钢筋设置 - 6#钢筋")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int SteelBar_Num6 { get; set; } = 6;

        [Browsable(true)]
        [Category("钢筋设置")]
        [DisplayName("7#钢筋")]
        [Description("钢筋设置 - 7#钢筋")]
        [DisplayFormat(NullDisplayText = "点击输入数值", DataFormatString = "0 mm", ApplyFormatInEditMode = false)]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int SteelBar_Num7 { get; set; } = 8;

        #endregion

    }
}
