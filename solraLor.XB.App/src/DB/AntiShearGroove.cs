using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 抗剪槽/防滑槽（尺寸单位mm）
    /// </summary>
    public class AntiShearGroove : Embedded
    {
        /// <summary>
        /// 外宽
        /// </summary>
        public int ExternalWidth { get; set; }

        /// <summary>
        /// 外高
        /// </summary>
        public int ExternalHeight { get; set; }

        /// <summary>
        /// 挖深
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// 斜宽
        /// </summary>
        public int SlopeWidth { get; set; }

        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }

        /// <summary>
        /// 主体面法向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ HostfaceNormal { get; set; }

        /// <summary>
        /// 朝向（单位向量）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }
    }
}
