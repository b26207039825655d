/*
 * Settings for the beam bottom bars, shown through their attributes in a property grid. Every
 * setter stores the value and raises PropertyChanged, even when the value is unchanged. The
 * constructor sets the defaults through those same setters.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels
{
    /// <summary>
    /// 梁设置 - 底筋 - 显示模型
    /// </summary>
    public class BeamBottomRebarModel : PropertyChangedNotify
    {
        /// <summary>
        /// The setters accept any value; Range only declares bounds for a validator, and nothing
        /// here clamps the value.
        /// </summary>
        private int _beamBottomRebarDiameter;
        private BeamBottomRebarInnerBend _beamBottomRebarInnerBend;
        private BeamBottomRebarOutBend _beamBottomRebarOutBend_Left;
        private BeamBottomRebarOutBend _beamBottomRebarOutBend_Right;
        /// <summary>
        /// RebarPosition picks which Y positions BarYs returns. Center uses the view model's
        /// LeftDistance, while the other positions follow the stirrup.
        /// </summary>
        private BottomRebarPosition _rebarPosition;
        /// <summary>
        /// L is the gap from the stirrup's inner bottom face up to the underside of the bar.
        /// </summary>
        private int _beamBottomRebarL;
        /// <summary>
        /// The left and right extensions are added to the panel length in the plan band and passed
        /// to BeamRebarUtils for the front view.
        /// </summary>
        private int _beamBottomRebarLeft;
        private int _beamBottomRebarRight;

        /// <summary>
        /// 钢筋直径
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("钢筋直径"), Description("梁设置 - 钢筋直径"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int BeamBottomRebarDiameter { get => _beamBottomRebarDiameter; set { _beamBottomRebarDiameter = value; Notify(() => BeamBottomRebarDiameter); } }
        /// <summary>
        /// 板内弯折
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("板内弯折"), Description("梁设置 - 板内弯折"), ReadOnly(false)]
        public BeamBottomRebarInnerBend BeamBottomRebarInnerBend { get => _beamBottomRebarInnerBend; set { _beamBottomRebarInnerBend = value; Notify(() => BeamBottomRebarInnerBend); } }
        /// <summary>
        /// 左端外弯
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("左端弯折"), Description("梁设置 - 左端弯折"), ReadOnly(false)]
        public BeamBottomRebarOutBend BeamBottomRebarOutBend_Left { get => _beamBottomRebarOutBend_Left; set { _beamBottomRebarOutBend_Left = value; Notify(() => BeamBottomRebarOutBend_Left); } }
        /// <summary>
        /// 右端外弯
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("右端弯折"), Description("梁设置 - 右端弯折"), ReadOnly(false)]
        public BeamBottomRebarOutBend BeamBottomRebarOutBend_Right { get => _beamBottomRebarOutBend_Right; set { _beamBottomRebarOutBend_Right = value; Notify(() => BeamBottomRebarOutBend_Right); } }
        /// <summary>
        /// 钢筋位置
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("钢筋位置"), Description("梁设置 - 钢筋位置"), ReadOnly(false)]
        public BottomRebarPosition RebarPosition { get => _rebarPosition; set { _rebarPosition = value; Notify(() => RebarPosition); } }
        /// <summary>
        /// 箍筋底边到底筋
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("钢筋距箍筋底L"), Description("梁设置 - 梁底筋"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamBottomRebarL { get => _beamBottomRebarL; set { _beamBottomRebarL = value; Notify(() => BeamBottomRebarL); } }
        /// <summary>
        /// 左侧伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("左侧伸出长度"), Description("梁设置 - 左侧伸出长度"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamBottomRebarLeft { get => _beamBottomRebarLeft; set { _beamBottomRebarLeft = value; Notify(() => BeamBottomRebarLeft); } }
        /// <summary>
        /// 右侧伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("右侧伸出长度"), Description("梁设置 - 右侧伸出长度"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamBottomRebarRight { get => _beamBottomRebarRight; set { _beamBottomRebarRight = value; Notify(() => BeamBottomRebarRight); } }

        /// <summary>
        /// 默认：16的双侧直筋，贴箍筋底，两端各伸出200（不弯折时伸出长度不能为0）
        /// </summary>
        public BeamBottomRebarModel()
        {
            // These assignments go through the property setters, so each raises PropertyChanged;
            // no handler can be attached yet during construction.
            BeamBottomRebarDiameter = 16;
            BeamBottomRebarInnerBend = BeamBottomRebarInnerBend.None;
            BeamBottomRebarOutBend_Left = BeamBottomRebarOutBend.None;
            BeamBottomRebarOutBend_Right = BeamBottomRebarOutBend.None;
            // DoubleSide makes BarYs yield both the inner bar and its mirrored outer bar.
            RebarPosition = BottomRebarPosition.DoubleSide;
            // With L 0, the bar centre sits half a diameter above the stirrup's inner bottom face:
            // for a stirrup Z of 2530 and 16 mm bars, BarZ is 2538.
            BeamBottomRebarL = 0;
            // In plan, the planned bar then reaches 200 mm past each end of the panel.
            BeamBottomRebarLeft = 200;
            BeamBottomRebarRight = 200;
        }
    }
}
