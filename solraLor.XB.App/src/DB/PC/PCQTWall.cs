using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.DB.Rebar;

namespace solraLor.XB.DB.PC
{
    /// <summary>
    /// 预制墙（尺寸单位mm）
    /// </summary>
    public class PCQTWall
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 名称前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 墙长
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 墙厚
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 墙总高
        /// </summary>
        public int TotalHeight { get; set; }

        /// <summary>
        /// 层高
        /// </summary>
        public int LevelHeight { get; set; }

        /// <summary>
        /// 底部偏移
        /// </summary>
        public int BottomOffset { get; set; }

        /// <summary>
        /// 保护层厚度
        /// </summary>
        public int ProtectiveLayerThickness { get; set; }

        /// <summary>
        /// 混凝土强度等级
        /// </summary>
        public ConcreteGrade ConcreteGrade { get; set; }

        /// <summary>
        /// 抗震等级
        /// </summary>
        public SeismicRating SeismicRating { get; set; }

        /// <summary>
        /// 钢筋等级
        /// </summary>
        public RebarType RebarGrade { get; set; }

        /// <summary>
        /// 梁宽
        /// </summary>
        public int BeamWidth { get; set; }

        /// <summary>
        /// 梁高
        /// </summary>
        public int BeamHeight { get; set; }

        /// <summary>
        /// 梁顶高出层高的值
        /// </summary>
        public int BeamOverLevelHeight { get; set; }

        /// <summary>
        /// 左侧伸出长度，出图时X坐标以此为零点
        /// </summary>
        public int LeftSideLength { get; set; }

        /// <summary>
        /// 右侧伸出长度
        /// </summary>
        public int RightSideLength { get; set; }

        /// <summary>
        /// 主体截面轮廓（英尺，YZ平面），按首尾相接的闭合顺序存放
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> Profiles { get; set; } = new List<Line>();

        /// <summary>
        /// 顶部凹槽/企口，无槽时为空
        /// </summary>
        public WallRabbet WallRabbet { get; set; }

        /// <summary>
        /// 直钢筋
        /// </summary>
        public List<StraightRebar> StraightRebars { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 多段折线钢筋
        /// </summary>
        public List<ComplexShapeRebar> ComplexShapeRebars { get; set; } = new List<ComplexShapeRebar>();

        /// <summary>
        /// U型钢筋
        /// </summary>
        public List<URear> URears { get; set; } = new List<URear>();

        /// <summary>
        /// 箍筋
        /// </summary>
        public List<HoopRebar> HoopRebars { get; set; } = new List<HoopRebar>();

        /// <summary>
        /// 预埋套筒
        /// </summary>
        public List<Sleeve> Sleeves { get; set; } = new List<Sleeve>();

        /// <summary>
        /// 钢筋直螺纹套筒
        /// </summary>
        public List<RebarSleeve> RebarSleeves { get; set; } = new List<RebarSleeve>();

        /// <summary>
        /// 锚固板
        /// </summary>
        public List<AnchorSlab> AnchorSlabs { get; set; } = new List<AnchorSlab>();

        /// <summary>
        /// 抗剪槽/柔性材料槽
        /// </summary>
        public List<AntiShearGroove> AntiShearGrooves { get; set; } = new List<AntiShearGroove>();

        /// <summary>
        /// 预埋线盒
        /// </summary>
        public List<ElectricalBox> ElectricalBoxes { get; set; } = new List<ElectricalBox>();

        /// <summary>
        /// 梁上洞口（次梁）
        /// </summary>
        public List<RectangleOpening> BeamOpenings { get; set; } = new List<RectangleOpening>();
    }
}
