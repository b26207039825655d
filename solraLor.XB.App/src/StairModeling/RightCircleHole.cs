using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System.Xml.Serialization;
using solraLor.XB.DB;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// 带预留孔的右侧圆孔
    /// </summary>
    public class RightCircleHole : Embedded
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
        /// 筒孔底部半径
        /// </summary>
        public int GroutBelowRadius { get; set; }
        /// <summary>
        /// 竖直筒孔的高度
        /// </summary>        
        public int GroutHeight { get; set; }
        /// <summary>
        /// 筒孔顶部半径
        /// </summary>        
        public int GroutTopRadius { get; set; }
        /// <summary>
        /// 下部筒孔半径
        /// </summary>       
        public int ConnectRadius { get; set; }
        /// <summary>
        /// 总的孔的深度
        /// </summary>       
        public int TotalHeight { get; set; }
    }
}
