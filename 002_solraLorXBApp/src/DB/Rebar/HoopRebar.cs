using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.App.Models;

namespace solraLor.XB.DB.Rebar
{
    /// <summary>
    /// 箍筋（尺寸单位mm，长度为下料长度）
    /// </summary>
    public class HoopRebar : PCRebar
    {
        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Center { get; set; }

        /// <summary>
        /// 箍筋所在面的法向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }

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
    }
}
