using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.DB;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// 左侧圆贯通孔（上大下小的锥形孔）
    /// </summary>
    public class LeftCircleHole : Embedded
    {
        /// <summary>
        /// 楼梯实例外圆中心线点
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }
        /// <summary>
        /// 单个实例的宿主构件表面的法向量
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ HostfaceNormal { get; set; }
        /// <summary>
        /// 孔顶部半径
        /// </summary>
        public int TopRadius { get; set; }
        /// <summary>
        /// 孔底部半径
        /// </summary>
        public int BelowRadius { get; set; }
        /// <summary>
        /// 总的孔的深度
        /// </summary>
        public int TotalHeight { get; set; }
    }
}
