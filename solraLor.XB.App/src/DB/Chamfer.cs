using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 倒角类别
    /// </summary>
    public enum ChamferCategory
    {
        /// <summary>
        /// 贯通板厚的缺口：轮廓在俯视图中从板轮廓中扣除
        /// </summary>
        A,

        /// <summary>
        /// 三角形倒角：沿定位线拉伸
        /// </summary>
        Triangle,

        /// <summary>
        /// 竖向倒角：沿Z拉伸一个板厚
        /// </summary>
        Vertical,
    }

    /// <summary>
    /// 倒角/缺口
    /// </summary>
    public class Chamfer
    {
        /// <summary>
        /// 倒角类别
        /// </summary>
        public ChamferCategory ChamferOption { get; set; }

        /// <summary>
        /// 截面轮廓线（英尺），按首尾相接的闭合顺序存放
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> Profiles { get; set; } = new List<Line>();

        /// <summary>
        /// 定位线（英尺），截面沿此线拉伸
        /// </summary>
        [JsonConverter(typeof(LineJsonConverter))]
        public Line LocationLine { get; set; }

        /// <summary>
        /// 对应拉伸体的元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 倒角长度（毫米）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 倒角宽度（毫米）
        /// </summary>
        public int Width { get; set; }
    }
}
