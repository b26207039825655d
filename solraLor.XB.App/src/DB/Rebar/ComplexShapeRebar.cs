using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB.Rebar
{
    /// <summary>
    /// 多段折线钢筋
    /// </summary>
    public class ComplexShapeRebar
    {
        /// <summary>
        /// 元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 直径（mm）
        /// </summary>
        public int Diameter { get; set; }

        /// <summary>
        /// 各段长度之和（mm），不含弯钩
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }

        /// <summary>
        /// 钢筋中心线（英尺），按首尾相接顺序存放
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> RebarLines { get; set; } = new List<Line>();

        /// <summary>
        /// 起点弯钩，可为空
        /// </summary>
        public Hook StartHook { get; set; }

        /// <summary>
        /// 终点弯钩，可为空
        /// </summary>
        public Hook EndHook { get; set; }

        /// <summary>
        /// 钢筋等级
        /// </summary>
        public RebarType RebarType { get; set; }
    }
}
