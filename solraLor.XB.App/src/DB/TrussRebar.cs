using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 桁架筋
    /// </summary>
    public class TrussRebar
    {
        /// <summary>
        /// 对应族实例的元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 长度（mm）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 桁架总宽（mm）
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 桁架总高（mm）
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 上弦筋直径（mm）
        /// </summary>
        public int TopDiameter { get; set; }

        /// <summary>
        /// 下弦筋直径（mm）
        /// </summary>
        public int BottomDiameter { get; set; }

        /// <summary>
        /// 腹杆筋直径（mm）
        /// </summary>
        public int ObliqueDiameter { get; set; }

        /// <summary>
        /// 腹杆筋起伏高度（mm）：腹杆筋下边缘从底面升到其上边缘贴着桁架顶面，即总高减腹杆筋直径
        /// </summary>
        [JsonIgnore]
        public int ObliqueHeight
        {
            get { return Height - ObliqueDiameter; }
        }

        /// <summary>
        /// 腹杆筋波长（mm）
        /// </summary>
        public int WaveLength { get; set; }

        /// <summary>
        /// 桁架底面距板底的高度（mm）
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// 中点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Center { get; set; }

        /// <summary>
        /// 桁架方向（单位向量）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }
    }
}
