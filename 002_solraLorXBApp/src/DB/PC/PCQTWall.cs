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
        /// 墙长（不含两侧现浇段）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 墙厚
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 预制墙总高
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
        /// 梁顶超出层高的高度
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
        /// 墙体截面轮廓线（英尺）
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> Profiles { get; set; } = new List<Line>();

        /// <summary>
        /// 墙顶的槽，无槽时为空
        /// </summary>
        public WallRabbet WallRabbet { get; set; }

        /// <summary>
        /// 抗剪槽
        /// </summary>
        public List<AntiShearGroove> AntiShearGrooves { get; set; } = new List<AntiShearGroove>();

        /// <summary>
        /// 直钢筋
        /// </summary>
        public List<StraightRebar> StraightRebars { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 箍筋
        /// </summary>
        public List<HoopRebar> HoopRebars { get; set; } = new List<HoopRebar>();

        /// <summary>
        /// U型钢筋
        /// </summary>
        public List<URear> URears { get; set; } = new List<URear>();

        /// <summary>
        /// 多段折线钢筋
        /// </summary>
        public List<ComplexShapeRebar> ComplexShapeRebars { get; set; } = new List<ComplexShapeRebar>();

        /// <summary>
        /// 预埋套筒（螺纹盲孔）
        /// </summary>
        public List<Sleeve> Sleeves { get; set; } = new List<Sleeve>();

        /// <summary>
        /// 锚固板
        /// </summary>
        public List<AnchorSlab> AnchorSlabs { get; set; } = new List<AnchorSlab>();

        /// <summary>
        /// 次梁洞口
        /// </summary>
        public List<RectangleOpening> BeamOpenings { get; set; } = new List<RectangleOpening>();
    }
}
