using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 预埋线盒
    /// </summary>
    public class ElectricalBox
    {
        /// <summary>
        /// 对应族实例的元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称（族类型名）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 距左边距离（mm）
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// 距底边距离（mm）
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// 所在主体面的法向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ HostfaceNormal { get; set; }

        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        public DbXYZ Location { get; set; }
    }
}
