using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 叠合板（存于族的扩展数据"pcFloorData"）。平面原点为板左下角，X沿长度、Y沿宽度，单位mm；
    /// 钢筋、倒角等几何坐标为英尺
    /// </summary>
    public class PCSlab
    {
        /// <summary>
        /// 长（mm，沿X）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 宽（mm，沿Y）
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 厚（mm）
        /// </summary>
        public int Thickness { get; set; }

        /// <summary>
        /// 混凝土强度等级
        /// </summary>
        public ConcreteGrade ConcreteGrade { get; set; }

        /// <summary>
        /// 起始楼层
        /// </summary>
        public int Level_Start { get; set; }

        /// <summary>
        /// 终止楼层
        /// </summary>
        public int Level_End { get; set; }

        /// <summary>
        /// 直钢筋
        /// </summary>
        public List<StraightRebar> Rebars { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 桁架筋
        /// </summary>
        public List<TrussRebar> TrussRebars { get; set; } = new List<TrussRebar>();

        /// <summary>
        /// 矩形洞口
        /// </summary>
        public List<RectangleOpening> RectangleOpenings { get; set; } = new List<RectangleOpening>();

        /// <summary>
        /// 圆形洞口
        /// </summary>
        public List<CircleOpening> CircleOpenings { get; set; } = new List<CircleOpening>();

        /// <summary>
        /// 倒角/缺口
        /// </summary>
        public List<Chamfer> Chamfers { get; set; } = new List<Chamfer>();

        /// <summary>
        /// 预埋线盒
        /// </summary>
        public List<ElectricalBox> ElectricalBoxs { get; set; } = new List<ElectricalBox>();

        /// <summary>
        /// 名称前缀
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// 名称（族名为前缀加名称）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 抗震等级
        /// </summary>
        public SeismicRating SeismicRating { get; set; }

        /// <summary>
        /// 板的轮廓线（英尺）：底面（Z为0）与顶面的边
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> Profiles { get; set; } = new List<Line>();

        /// <summary>
        /// 保护层厚度（mm）
        /// </summary>
        public int ProtectiveLayerThickness { get; set; }

        /// <summary>
        /// 左侧伸出筋长度（mm）
        /// </summary>
        public int LeftRebarExtendLength { get; set; }

        /// <summary>
        /// 右侧伸出筋长度（mm）
        /// </summary>
        public int RightRebarExtendLength { get; set; }

        /// <summary>
        /// 上侧伸出筋长度（mm）
        /// </summary>
        public int TopRebarExtendLength { get; set; }

        /// <summary>
        /// 下侧伸出筋长度（mm）
        /// </summary>
        public int BottomRebarExtendLength { get; set; }
    }
}
