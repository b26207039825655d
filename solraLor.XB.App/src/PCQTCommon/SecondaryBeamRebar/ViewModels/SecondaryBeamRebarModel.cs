/*
 * Holds the secondary-beam main-bar settings shown in a property grid. The attributes group, label
 * and describe each entry; DisplayFormat shows lengths as whole millimetres and Range gives the
 * allowed limits. Each setter only stores the value and raises PropertyChanged, so the limits are
 * carried by the attributes alone. The shapes read these values on every redraw to place the bar,
 * its bend and its sleeve.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels
{
    /// <summary>
    /// 次梁主筋设置（存于项目，下次打开时作为默认值）
    /// </summary>
    public class SecondaryBeamRebarModel : PropertyChangedNotify
    {
        private string _secondaryBeamName;
        private SBeamLocaltionOption _sBeamLocaltion;
        private int _secondaryBeamMainRebarDiameter;
        private SBeamMainRebar _sBeamMainRebarCount;
        private SBeamMainRebarBendType _sBeamMainRebarBend;
        private int _straightLength;
        private int _bendLength;
        private bool _isSetRebarSleeve;
        private int _extendLength;

        /// <summary>
        /// 当前所选的墙，次梁名称"次梁N"指它的第N个梁上洞口（静态，不随设置存储）
        /// </summary>
        [Browsable(false)]
        public static PCQTWall PcqtWall { get; set; }

        /// <summary>
        /// FindSBeam resolves this name: a null or empty name, or one without the prefix, selects
        /// the first beam opening.
        /// </summary>
        [Browsable(true)]
        [Category("次梁设置")]
        [DisplayName("次梁")]
        [Description("次梁设置 - 次梁")]
        [ReadOnly(false)]
        public string SecondaryBeamName { get => _secondaryBeamName; set { _secondaryBeamName = value; Notify(() => SecondaryBeamName); } }

        /// <summary>
        /// Back flips the bar direction in the side view and measures from the far face, at Y plus
        /// the wall width.
        /// </summary>
        [Browsable(true)]
        [Category("次梁设置")]
        [DisplayName("次梁位置")]
        [Description("次梁设置 - 次梁位置")]
        [ReadOnly(false)]
        public SBeamLocaltionOption SBeamLocaltion { get => _sBeamLocaltion; set { _sBeamLocaltion = value; Notify(() => SBeamLocaltion); } }

        /// <summary>
        /// Also chooses the sleeve dimensions through PCQTWallUtils and sets the circle size of new
        /// bars in the elevation and location views.
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("主筋直径")]
        [Description("主筋设置 - 主筋直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int SecondaryBeamMainRebarDiameter { get => _secondaryBeamMainRebarDiameter; set { _secondaryBeamMainRebarDiameter = value; Notify(() => SecondaryBeamMainRebarDiameter); } }

        /// <summary>
        /// The shapes cast this to int and draw the second bar only when that value exceeds 1.
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("数量")]
        [Description("主筋设置 - 数量")]
        [ReadOnly(false)]
        public SBeamMainRebar SBeamMainRebarCount { get => _sBeamMainRebarCount; set { _sBeamMainRebarCount = value; Notify(() => SBeamMainRebarCount); } }

        /// <summary>
        /// None draws a straight bar; Up bends the end upward by BendLength, and any other value
        /// bends it downward.
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("弯折情况")]
        [Description("主筋设置 - 弯折情况")]
        [ReadOnly(false)]
        public SBeamMainRebarBendType SBeamMainRebarBend { get => _sBeamMainRebarBend; set { _sBeamMainRebarBend = value; Notify(() => SBeamMainRebarBend); } }

        /// <summary>
        /// Distance the bar end reaches inside the wall face, whether or not a sleeve is set.
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("直段长度")]
        [Description("主筋设置 - 直段长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 2000)]
        public int StraightLength { get => _straightLength; set { _straightLength = value; Notify(() => StraightLength); } }

        /// <summary>
        /// Used only when the bend is not None.
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("弯折长度")]
        [Description("主筋设置 - 弯折长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BendLength { get => _bendLength; set { _bendLength = value; Notify(() => BendLength); } }

        /// <summary>
        /// Switches the bar start between A-D inside the face with a sleeve and ExtendLength
        /// outside without one, and turns the sleeve drawing on or off.
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("设置直螺纹套筒")]
        [Description("主筋设置 - 设置直螺纹套筒")]
        [ReadOnly(false)]
        public bool IsSetRebarSleeve { get => _isSetRebarSleeve; set { _isSetRebarSleeve = value; Notify(() => IsSetRebarSleeve); } }

        /// <summary>
        /// 不设套筒时主筋伸出墙面的长度
        /// </summary>
        [Browsable(true)]
        [Category("主筋设置")]
        [DisplayName("伸出长度")]
        [Description("主筋设置 - 伸出长度")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 2000)]
        public int ExtendLength { get => _extendLength; set { _extendLength = value; Notify(() => ExtendLength); } }

        /// <summary>
        /// 默认：前侧次梁，两根16的直筋，直段150，伸出240，弯折长度240（15d）
        /// </summary>
        public SecondaryBeamRebarModel()
        {
            // These assignments go through the setters and raise notifications. SecondaryBeamName
            // stays null, which FindSBeam reads as the first beam opening.
            SBeamLocaltion = SBeamLocaltionOption.Front;
            SecondaryBeamMainRebarDiameter = 16;
            SBeamMainRebarCount = SBeamMainRebar.Double;
            SBeamMainRebarBend = SBeamMainRebarBendType.None;
            StraightLength = 150;
            BendLength = 240;
            IsSetRebarSleeve = false;
            ExtendLength = 240;
        }
    }
}
