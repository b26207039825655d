using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// 预制楼梯数据（存于族的扩展数据"pcStairData"）。尺寸单位mm；钢筋、孔洞、槽的定位点为族内坐标（英尺），
    /// X沿楼梯长度（右平台端为0，向左为负）、Y沿宽度、Z向上
    /// </summary>
    public class PCStair
    {
        /// <summary>
        /// 名称前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 构件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 楼梯高度
        /// </summary>
        public int StairHeight { get; set; }

        /// <summary>
        /// 楼梯宽度
        /// </summary>
        public int StairWidth { get; set; }

        /// <summary>
        /// 楼梯长度
        /// </summary>
        public int StairLength { get; set; }

        /// <summary>
        /// 梯板厚度
        /// </summary>
        public int StairThickness { get; set; }

        /// <summary>
        /// 踏步宽
        /// </summary>
        public int StepFloorWidth { get; set; }

        /// <summary>
        /// 踏步板数量
        /// </summary>
        public int StepFloorNumber { get; set; }

        /// <summary>
        /// 每阶踏步高度
        /// </summary>
        public double StepFloorHeigh { get; set; }

        /// <summary>
        /// 平台板厚度
        /// </summary>
        public int PlatformFloorThickness { get; set; }

        /// <summary>
        /// 平台板长度
        /// </summary>
        public int PlatformFloorLength { get; set; }

        /// <summary>
        /// 平台连接方式
        /// </summary>
        public PlatformJoinOptions PlatformJoinMode { get; set; }

        /// <summary>
        /// 平台连接长度
        /// </summary>
        public int PlatformJoinLength { get; set; }

        /// <summary>
        /// 平台板通孔样式
        /// </summary>
        public GrooveStyleOptions GrooveStyle { get; set; }

        /// <summary>
        /// 踏步防滑槽样式
        /// </summary>
        public AntislipGrooveOptions AntislipGroove { get; set; }

        /// <summary>
        /// 踏步倒角样式
        /// </summary>
        public StepChamferOptions StepChamfer { get; set; }

        /// <summary>
        /// 混凝土强度等级
        /// </summary>
        public ConcreteGrade ConcreteGrade { get; set; }

        /// <summary>
        /// 抗震等级
        /// </summary>
        public SeismicRating SeismicRating { get; set; }

        /// <summary>
        /// 保护层厚度
        /// </summary>
        public int ProtectiveLayerThickness { get; set; }

        /// <summary>
        /// 1#钢筋间距
        /// </summary>
        public int SteelBar_Num1_AT { get; set; }

        /// <summary>
        /// 2#钢筋间距
        /// </summary>
        public int SteelBar_Num2_AT { get; set; }

        /// <summary>
        /// 3#钢筋间距
        /// </summary>
        public int SteelBar_Num3_AT { get; set; }

        /// <summary>
        /// 6#钢筋（拉筋）间距
        /// </summary>
        public int SteelBar_Num6_AT { get; set; }

        /// <summary>
        /// 楼梯底面线方向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ BottomFaceLineDirection { get; set; }

        /// <summary>
        /// 楼梯底面与右平台底面的交点（mm，剖面坐标：X沿长度、Y向上）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ RightBottomIntersectPoint { get; set; }

        /// <summary>
        /// 楼梯底面与左平台底面的交点（mm，剖面坐标）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ LeftTopIntersectPoint { get; set; }

        /// <summary>
        /// 轮廓线
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> Profiles { get; set; } = new List<Line>();

        /// <summary>
        /// 1#钢筋（底部纵筋）
        /// </summary>
        public List<StairRebar1> Rebar1s { get; set; } = new List<StairRebar1>();

        /// <summary>
        /// 2#钢筋（顶部纵筋）
        /// </summary>
        public List<StairRebar2> Rebar2s { get; set; } = new List<StairRebar2>();

        /// <summary>
        /// 3#钢筋（分布筋）
        /// </summary>
        public List<StraightRebar> Rebar3s { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 4#钢筋（辅强筋）
        /// </summary>
        public List<StairRebar1> Rebar4s { get; set; } = new List<StairRebar1>();

        /// <summary>
        /// 6#钢筋（拉筋）
        /// </summary>
        public List<StraightRebar> Rebar6s { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 平台箍筋
        /// </summary>
        public List<HoopRebar> HoopRebars { get; set; } = new List<HoopRebar>();

        /// <summary>
        /// 踏步护角筋
        /// </summary>
        public List<StairProtectStepRebar> ProtectStepRebars { get; set; } = new List<StairProtectStepRebar>();

        /// <summary>
        /// 贯通孔辅强筋
        /// </summary>
        public List<StairProtectHoleRebar> ProtectHoleRebars { get; set; } = new List<StairProtectHoleRebar>();

        /// <summary>
        /// 梯形防滑槽
        /// </summary>
        public List<AntiShearGroove> TrapezoidAntiSlides { get; set; } = new List<AntiShearGroove>();

        /// <summary>
        /// 半圆形防滑槽
        /// </summary>
        public List<ArcAntislideGroove> ArcAntiSlides { get; set; } = new List<ArcAntislideGroove>();

        /// <summary>
        /// 滴水槽
        /// </summary>
        public List<AntiShearGroove> FlowGrooves { get; set; } = new List<AntiShearGroove>();

        /// <summary>
        /// 左侧圆贯通孔
        /// </summary>
        public List<LeftCircleHole> LeftCircleHoles { get; set; } = new List<LeftCircleHole>();

        /// <summary>
        /// 右侧圆贯通孔
        /// </summary>
        public List<RightCircleHole> RightCircleHoles { get; set; } = new List<RightCircleHole>();

        /// <summary>
        /// S31槽道（预埋件）
        /// </summary>
        public List<S31Groove> S31s { get; set; } = new List<S31Groove>();
    }
}
