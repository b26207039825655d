using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels
{
    /// <summary>
    /// 梁设置 - 底筋 - 显示模型
    /// </summary>
    public class BeamBottomRebarModel
    {
        /// <summary>
        /// 钢筋直径
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("钢筋直径"), Description("梁设置 - 钢筋直径"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(6, 40)]
        public int BeamBottomRebarDiameter { get; set; }
        /// <summary>
        /// 板内弯折
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("板内弯折"), Description("梁设置 - 板内弯折"), ReadOnly(false)]
        public BeamBottomRebarInnerBend BeamBottomRebarInnerBend { get; set; }
        /// <summary>
        /// 左端外弯
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("左端弯折"), Description("梁设置 - 左端弯折"), ReadOnly(false)]
        public BeamBottomRebarOutBend BeamBottomRebarOutBend_Left { get; set; }
        /// <summary>
        /// 右端外弯
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("右端弯折"), Description("梁设置 - 右端弯折"), ReadOnly(false)]
        public BeamBottomRebarOutBend BeamBottomRebarOutBend_Right { get; set; }
        /// <summary>
        /// 钢筋位置
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("钢筋位置"), Description("梁设置 - 钢筋位置"), ReadOnly(false)]
        public BottomRebarPosition RebarPosition { get; set; }
        /// <summary>
        /// 箍筋底边到底筋
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("钢筋距箍筋底L"), Description("梁设置 - 梁底筋"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamBottomRebarL { get; set; }
        /// <summary>
        /// 左侧伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("左侧伸出长度"), Description("梁设置 - 左侧伸出长度"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamBottomRebarLeft { get; set; }
        /// <summary>
        /// 右侧伸出
        /// </summary>
        [Browsable(true), Category("梁设置 - 底筋"), DisplayName("右侧伸出长度"), Description("梁设置 - 右侧伸出长度"), ReadOnly(false)]
        [DisplayFormat(ApplyFormatInEditMode = false, DataFormatString = "0 mm", NullDisplayText = "点击输入数值")]
        [Range(0, 1000)]
        public int BeamBottomRebarRight { get; set; }

        /// <summary>
        /// 默认：16的双侧直筋，贴箍筋底，两端各伸出200（不弯折时伸出长度不能为0）
        /// </summary>
        public BeamBottomRebarModel()
        {
            BeamBottomRebarDiameter = 16;
            BeamBottomRebarInnerBend = BeamBottomRebarInnerBend.None;
            BeamBottomRebarOutBend_Left = BeamBottomRebarOutBend.None;
            BeamBottomRebarOutBend_Right = BeamBottomRebarOutBend.None;
            RebarPosition = BottomRebarPosition.DoubleSide;
            BeamBottomRebarL = 0;
            BeamBottomRebarLeft = 200;
            BeamBottomRebarRight = 200;
        }
    }
}
