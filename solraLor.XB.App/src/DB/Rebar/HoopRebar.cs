using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB.Rebar
{
    /// <summary>
    /// 箍筋（尺寸单位mm）
    /// </summary>
    public class HoopRebar : PCRebar
    {
        /// <summary>
        /// 箍筋外宽
        /// </summary>
        public double HoopRebarWidth { get; set; }

        /// <summary>
        /// 箍筋外高
        /// </summary>
        public double HoopRebarHeigh { get; set; }

        /// <summary>
        /// 角部弯弧直径
        /// </summary>
        public int HoopCornerDiameter { get; set; }

        /// <summary>
        /// 中心点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Center { get; set; }

        /// <summary>
        /// 朝向（单位向量）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }
    }
}
