/*
 * Holds the middle-rebar settings for a beam, with attributes giving each property its category,
 * label, description, display format and allowed range for a property editor. The constructor
 * fills in defaults. Setting IsOutofBeam stores the flag and then passes it to
 * AttributeUtils.SetPropertyVisibility along with the name of IsSetRebarSleeve. The Range
 * attributes are metadata only: nothing in this class checks values against them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.Utilities.CommonUtils;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamMiddleRebar.ViewModels
{
    /// <summary>
    /// 梁设置 - 腰筋 - 显示模型
    /// </summary>
    public class BeamMiddleRebarModel
    {
        /// <summary>
        /// Backing field for IsOutofBeam, so that its setter can act on each change instead of only
        /// storing the value.
        /// </summary>
        private bool _isOutOfBeam;
        /// <summary>
        /// 钢筋直径
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("钢筋直径"), Description("梁设置 - 钢筋直径"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int BeamMiddleRebarDiameter { get; set; }
        /// <summary>
        /// 板内弯折
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("板内弯折"), Description("梁设置 - 板内弯折"), ReadOnly(false)]
        public BeamMiddleRebarInnerBend BeamMiddleRebarInnerBend { get; set; }
        /// <summary>
        /// 水平位置
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("水平位置"), Description("梁设置 - 水平位置"), ReadOnly(false)]
        public BeamMiddleRebarHorizontalPosition MiddleRebarHorizontalPosition { get; set; }
        /// <summary>
        /// 不伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("不伸出"), Description("梁设置 - 不伸出"), ReadOnly(false)]
        public bool IsOutofBeam
        {
            get => _isOutOfBeam;
            set
            {
                _isOutOfBeam = value;
                // The property name comes from a lambda rather than a string literal, so renaming
                // IsSetRebarSleeve keeps this call pointing at it. The call runs on every
                // assignment, even when the value does not change.
                AttributeUtils.SetPropertyVisibility<BeamMiddleRebarModel>(AttributeUtils.GetPropertyName<BeamMiddleRebarModel>(m => m.IsSetRebarSleeve), _isOutOfBeam);
            }


        }
        /// <summary>
        /// 设置直螺纹套筒
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("设置直螺纹套筒"), Description("梁设置 - 设置直螺纹套筒"), ReadOnly(false)]
        public bool IsSetRebarSleeve { get; set; }
        /// <summary>
        /// 双面搭接对焊
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("设置钢筋头"), Description("梁设置 - 设置钢筋头"), ReadOnly(false)]
        public bool IsSetDoubleWeld { get; set; }
        /// <summary>
        /// 梁底线到梁腰筋
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("钢筋中心距梁底L"), Description("梁设置 - 梁腰筋"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamMiddleRebarDisToBottom { get; set; }
        /// <summary>
        /// 左侧伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("左侧伸出长度"), Description("梁设置 - 左侧伸出长度"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamMiddleRebarLeft { get; set; }
        /// <summary>
        /// 右侧伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 腰筋"), DisplayName("右侧伸出长度"), Description("梁设置 - 右侧伸出长度"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamMiddleRebarRight { get; set; }

        /// <summary>
        /// BeamMiddleRebarLeft and BeamMiddleRebarRight are not set here, so they start at the int
        /// default of 0. That value is inside their 0–1000 ranges.
        /// </summary>
        public BeamMiddleRebarModel()
        {
            BeamMiddleRebarDiameter = 8;
            MiddleRebarHorizontalPosition = BeamMiddleRebarHorizontalPosition.StirrupInner;
            // This assignment goes through the setter, so the visibility call for IsSetRebarSleeve
            // runs once with false each time an instance is built.
            IsOutofBeam = false;
            IsSetRebarSleeve = false;
            IsSetDoubleWeld = false;
            // The default of 200 mm is within the 0–1000 range. The diameter default of 8 is
            // likewise within 6–40.
            BeamMiddleRebarDisToBottom = 200;
            BeamMiddleRebarInnerBend = BeamMiddleRebarInnerBend.None;
        }
    }
}
