using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB.Rebar
{
    /// <summary>
    /// 箍筋（尺寸单位mm）
    /// </summary>
    public class HoopRebar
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
        /// 直径
        /// </summary>
        public int Diameter { get; set; }

        /// <summary>
        /// 下料长度
        /// </summary>
        public int Length { get; set; }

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
        /// 钢筋等级
        /// </summary>
        public RebarType RebarType { get; set; }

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
