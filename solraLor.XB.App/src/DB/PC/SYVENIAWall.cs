using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.DB.Rebar;

namespace solraLor.XB.DB.PC
{
    /// <summary>
    /// SYVENIA预制剪力墙（存于族的扩展数据"pcWallData"）。原点为墙左下角（楼层标高处），X沿墙长、Y沿墙厚、
    /// Z向上；尺寸单位mm，钢筋、套筒、槽口及轮廓线的几何坐标为英尺
    /// </summary>
    public class SYVENIAWall
    {
        /// <summary>
        /// 墙长（沿X）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 墙厚（沿Y）
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 墙高（预制部分）
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 墙底距楼层标高（坐浆层）
        /// </summary>
        public int BottomOffset { get; set; }

        /// <summary>
        /// 层高
        /// </summary>
        public int LevelHeight { get; set; }

        /// <summary>
        /// 保护层厚度
        /// </summary>
        public int ProtectiveLayerThickness { get; set; }

        /// <summary>
        /// 水平钢筋左侧伸出长度
        /// </summary>
        public int HRebar_LeftExtendedLength { get; set; }

        /// <summary>
        /// 水平钢筋右侧伸出长度
        /// </summary>
        public int HRebar_RightExtendedLength { get; set; }

        /// <summary>
        /// 是否设置顶部企口
        /// </summary>
        public bool IsSetRabbet { get; set; }

        /// <summary>
        /// 企口宽度
        /// </summary>
        public int RabbetWidth { get; set; }

        /// <summary>
        /// 企口斜宽
        /// </summary>
        public int RabbetObliqueWidth { get; set; }

        /// <summary>
        /// 企口深度
        /// </summary>
        public int RabbetDepth { get; set; }

        /// <summary>
        /// 企口轮廓
        /// </summary>
        public SYVENIAWallRabbet WallRabbet { get; set; } = new SYVENIAWallRabbet();

        /// <summary>
        /// 外叶板（设置夹心保温后才有）
        /// </summary>
        public SYVENIAOutSlab OutSlab { get; set; }

        /// <summary>
        /// 直钢筋（竖向钢筋、水平钢筋、拉筋、夹心保温分布筋，按名称区分）
        /// </summary>
        public List<StraightRebar> StraightRebars { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 箍筋
        /// </summary>
        public List<HoopRebar> HoopRebars { get; set; } = new List<HoopRebar>();

        /// <summary>
        /// 灌浆套筒
        /// </summary>
        public List<Sleeve> Sleeves { get; set; } = new List<Sleeve>();

        /// <summary>
        /// 抗剪槽
        /// </summary>
        public List<AntiShearGroove> AntiShearGrooves { get; set; } = new List<AntiShearGroove>();

        /// <summary>
        /// 预埋件（线盒、INS、吊钉、手孔、圆洞、板板连接件，按族类型名区分）
        /// </summary>
        public List<ElectricalBox> ElectricalBoxs { get; set; } = new List<ElectricalBox>();
    }

    /// <summary>
    /// 剪力墙顶部企口
    /// </summary>
    public class SYVENIAWallRabbet
    {
        /// <summary>
        /// 企口截面轮廓线（英尺），在YZ平面内
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> ProfileLines { get; set; } = new List<Line>();
    }

    /// <summary>
    /// 夹心保温外叶板（尺寸单位mm）
    /// </summary>
    public class SYVENIAOutSlab
    {
        /// <summary>
        /// 外叶板长度
        /// </summary>
        public int OutSalbLength { get; set; }

        /// <summary>
        /// 外叶板高度
        /// </summary>
        public int OutSlabHeight { get; set; }

        /// <summary>
        /// 外叶板厚度
        /// </summary>
        public int OutSlabThickness { get; set; }

        /// <summary>
        /// 外叶板底距楼层标高
        /// </summary>
        public int OutSlabBottomOffset { get; set; }

        /// <summary>
        /// 外叶板左端伸出内叶墙左端的距离
        /// </summary>
        public int DisToInnerSlabLeft { get; set; }

        /// <summary>
        /// 保温层厚度
        /// </summary>
        public int InsulationLayerThickness { get; set; }

        public bool IsSetLeftEdge { get; set; }

        public bool IsSetRightEdge { get; set; }

        public bool IsSetTopEdge { get; set; }

        public bool IsSetBottomEdge { get; set; }

        /// <summary>
        /// 左侧留边宽度
        /// </summary>
        public int LeftEdge { get; set; }

        /// <summary>
        /// 右侧留边宽度
        /// </summary>
        public int RightEdge { get; set; }

        /// <summary>
        /// 顶部留边高度
        /// </summary>
        public int TopEdge { get; set; }

        /// <summary>
        /// 底部留边高度
        /// </summary>
        public int BottomEdge { get; set; }

        /// <summary>
        /// 外叶板截面轮廓线（英尺），在YZ平面内
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> Profiles { get; set; } = new List<Line>();
    }
}
