using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace solraLor.XB.App.PCB.FloorSpliting.ViewModel
{
    /// <summary>
    /// 楼板拆分设置：属性表格的编辑对象，按命令名保存在文档中
    /// </summary>
    public class SplitViewModel
    {
        /// <summary>
        /// 族设置 - 楼层
        /// </summary>
        [Browsable(true)]
        [Category("族设置")]
        [DisplayName("楼层")]
        [Description("族设置 - 楼层")]
        [ReadOnly(false)]
        public int Leve_Start { get; set; } = 1;

        /// <summary>
        /// 族设置 - ~
        /// </summary>
        [Browsable(false)]
        [Category("族设置")]
        [DisplayName("~")]
        [Description("族设置 - ~")]
        [ReadOnly(false)]
        public int Leve_End { get; set; } = 1;

        /// <summary>
        /// 楼板设置 - 叠合板类型
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("叠合板类型")]
        [Description("楼板设置 - 叠合板类型")]
        [ReadOnly(false)]
        public PCSlabCategory SlabCategory { get; set; } = PCSlabCategory.Double;

        /// <summary>
        /// 楼板设置 - 预制板厚度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("预制板厚度")]
        [Description("楼板设置 - 预制板厚度")]
        [ReadOnly(false)]
        [Range(10, 100)]
        public int PcSlabThickness { get; set; } = 60;

        /// <summary>
        /// 楼板设置 - 保护层厚度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("保护层厚度")]
        [Description("楼板设置 - 保护层厚度")]
        [ReadOnly(false)]
        [Range(10, 100)]
        public int ProtectiveThickness { get; set; } = 15;

        /// <summary>
        /// 楼板设置 - 伸入支座长度
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("伸入支座长度")]
        [Description("楼板设置 - 伸入支座长度")]
        [ReadOnly(false)]
        [Range(0, 200)]
        public int EmbedStructureLength { get; set; } = 10;

        /// <summary>
        /// 楼板设置 - 混凝土强度等级
        /// </summary>
        [Browsable(true)]
        [Category("楼板设置")]
        [DisplayName("混凝土强度等级")]
        [Description("楼板设置 - 混凝土强度等级")]
        [ReadOnly(false)]
        public ConcreteGrade SlabConcreteGrade { get; set; } = ConcreteGrade.C30;

        /// <summary>
        /// 底筋设置 - 钢筋等级
        /// </summary>
        [Browsable(true)]
        [Category("底筋设置")]
        [DisplayName("钢筋等级")]
        [Description("底筋设置 - 钢筋等级")]
        [ReadOnly(false)]
        public RebarGrade BottomRebarGrade { get; set; } = RebarGrade.HRB400;

        /// <summary>
        /// 底筋设置 - X方向直径
        /// </summary>
        [Browsable(true)]
        [Category("底筋设置")]
        [DisplayName("X方向直径")]
        [Description("底筋设置 - X方向直径")]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int XRebarDiameter { get; set; } = 8;

        /// <summary>
        /// 底筋设置 - X方向间距
        /// </summary>
        [Browsable(true)]
        [Category("底筋设置")]
        [DisplayName("X方向间距")]
        [Description("底筋设置 - X方向间距")]
        [ReadOnly(false)]
        [Range(50, 500)]
        public int XRebarSpacing { get; set; } = 200;

        /// <summary>
        /// 底筋设置 - Y方向直径
        /// </summary>
        [Browsable(true)]
        [Category("底筋设置")]
        [DisplayName("Y方向直径")]
        [Description("底筋设置 - Y方向直径")]
        [ReadOnly(false)]
        [Range(6, 40)]
        public int YRebarDiameter { get; set; } = 8;

        /// <summary>
        /// 底筋设置 - Y方向间距
        /// </summary>
        [Browsable(true)]
        [Category("底筋设置")]
        [DisplayName("Y方向间距")]
        [Description("底筋设置 - Y方向间距")]
        [ReadOnly(false)]
        [Range(50, 500)]
        public int YRebarSpacing { get; set; } = 200;

        /// <summary>
        /// 桁架筋设置 - 桁架筋高度
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋高度")]
        [Description("桁架筋设置 - 桁架筋高度")]
        [ReadOnly(false)]
        [Range(20, 200)]
        public int TrussHeight { get; set; } = 85;

        /// <summary>
        /// 桁架筋设置 - 桁架筋宽度
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋宽度")]
        [Description("桁架筋设置 - 桁架筋宽度")]
        [ReadOnly(false)]
        public TrussWidthOption TrussWidth { get; set; } = TrussWidthOption.W80;

        /// <summary>
        /// 桁架筋设置 - 桁架筋上弦筋直径
        /// </summary>
        [Browsable(true)]
        [Category("桁架筋设置")]
        [DisplayName("桁架筋上弦筋直径")]
        [Description("桁架筋设置 - 桁架筋上弦筋直径")]
        [ReadOnly(false)]
        public TrussTopRebarDiameterType TopRebarDiameterType { get; set; } = TrussTopRebarDiameterType.D8;
    }
}
