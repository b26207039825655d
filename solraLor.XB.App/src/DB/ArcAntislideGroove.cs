using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 半圆形防滑槽（尺寸单位mm）
    /// </summary>
    public class ArcAntislideGroove : Embedded
    {
        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }

        /// <summary>
        /// 宿主面的法向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ HostfaceNormal { get; set; }

        /// <summary>
        /// 槽的方向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }

        /// <summary>
        /// 外宽（半圆直径）
        /// </summary>
        public int ExternalWidth { get; set; }

        /// <summary>
        /// 外高（槽长）
        /// </summary>
        public int ExternalHeight { get; set; }
    }
}
