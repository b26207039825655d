using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 墙顶的槽（凹槽或企口，尺寸单位mm）
    /// </summary>
    public class WallRabbet
    {
        /// <summary>
        /// 槽拉伸的元素Id，槽随墙体轮廓一同拉伸时为空
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称（凹槽/企口）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 槽截面轮廓线（英尺）
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> ProfileLines { get; set; } = new List<Line>();

        /// <summary>
        /// 槽深
        /// </summary>
        public int RabbetDepth { get; set; }

        /// <summary>
        /// 槽斜宽
        /// </summary>
        public int RabbetObliqueWidth { get; set; }

        /// <summary>
        /// 槽宽
        /// </summary>
        public int RabbetWidth { get; set; }
    }
}
