using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 预埋套筒（尺寸单位mm）
    /// </summary>
    public class Sleeve
    {
        /// <summary>
        /// 对应族实例的元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }

        /// <summary>
        /// 所在主体面的法向
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ HostfaceNormal { get; set; }

        /// <summary>
        /// 名称（族类型名）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 套筒总长 L
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 外径 D
        /// </summary>
        public int OuterDiameter { get; set; }

        /// <summary>
        /// 内径 D1
        /// </summary>
        public int InnerDiameter { get; set; }

        /// <summary>
        /// D2：上段 L3 起点处内挡圈的孔径
        /// </summary>
        public int D2 { get; set; }

        /// <summary>
        /// L1：套筒伸到定位点以下的长度
        /// </summary>
        public int L1 { get; set; }

        /// <summary>
        /// L3：上段长度
        /// </summary>
        public int L3 { get; set; }
    }
}
