using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB.PC
{
    /// <summary>
    /// 墙顶凹槽/企口（尺寸单位mm）
    /// </summary>
    public class WallRabbet
    {
        /// <summary>
        /// 元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称（"企口"或"顶部凹槽"）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 截面轮廓线（英尺）
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(LineJsonConverter))]
        public List<Line> ProfileLines { get; set; }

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
