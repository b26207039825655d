/*
 * Holds the input parameters for a secondary beam, its added stirrups and its hanger bars as plain
 * integer and boolean properties. The System.ComponentModel attributes tell a property grid how to
 * group, label and show each value. The DataAnnotations Range attributes state the accepted
 * bounds. The constructor fills in starting values before the object is shown or edited.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeam.ViewModels
{
    public class SecondaryBeamModel
    {
        /// <summary>
        /// Range bounds are inclusive and are checked only when DataAnnotations validation runs;
        /// the setter itself accepts any int. The custom format "0 mm" shows the whole number
        /// followed by the unit, so 200 displays as "200 mm".
        /// </summary>
        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("梁宽")]
        [Description("参数设置 - 梁宽")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(40, 1000)]
        public int BeamWidth { get; set; }

        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("梁高")]
        [Description("参数设置 - 梁高")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(40, 2000)]
        public int BeamHeight { get; set; }

        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("附加箍筋直径")]
        [Description("参数设置 - 附加箍筋直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int AddedStirrupDiameter { get; set; }

        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("附加箍筋间距")]
        [Description("参数设置 - 附加箍筋间距")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(50, 500)]
        public int AddedStirrupSpacing { get; set; }

        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("吊筋直径")]
        [Description("参数设置 - 吊筋直径")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int HangRebarDiameter { get; set; }

        /// <summary>
        /// This is a count, so it uses its own unit suffix instead of millimetres, e.g. 2 displays
        /// as "2 根".
        /// </summary>
        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("吊筋数量")]
        [Description("参数设置 - 吊筋数量")]
        [ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 根", NullDisplayText = "点击输入数值")]
        [Range(1, 20)]
        public int HangRebarCount { get; set; }

        /// <summary>
        /// A bool needs no Range or DisplayFormat, so those attributes are left off.
        /// </summary>
        [Browsable(true)]
        [Category("参数设置")]
        [DisplayName("开洞")]
        [Description("梁设置 - 开洞")]
        [ReadOnly(false)]
        public bool IsSetOpening { get; set; }

        /// <summary>
        /// AddedStirrupSpacing starts at 50, which is exactly the lower bound of its 50–500 range.
        /// </summary>
        public SecondaryBeamModel()
        {
            BeamWidth = 200;
            AddedStirrupDiameter = 8;
            AddedStirrupSpacing = 50;
            HangRebarDiameter = 8;
            HangRebarCount = 2;
            IsSetOpening = true;
        }
    }
}
