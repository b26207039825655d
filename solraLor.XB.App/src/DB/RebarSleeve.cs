using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋直螺纹套筒（尺寸单位mm）
    /// </summary>
    public class RebarSleeve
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
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }

        /// <summary>
        /// 朝向（单位向量）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Direction { get; set; }

        /// <summary>
        /// 族参数A
        /// </summary>
        public int ParamA { get; set; }

        /// <summary>
        /// 族参数B
        /// </summary>
        public int ParamB { get; set; }

        /// <summary>
        /// 族参数C
        /// </summary>
        public int ParamC { get; set; }

        /// <summary>
        /// 族参数d
        /// </summary>
        public int ParamD { get; set; }
    }
}
