using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB.Rebar
{
    /// <summary>
    /// U型钢筋（尺寸单位mm）
    /// </summary>
    public class URear : PCRebar
    {
        /// <summary>
        /// 左肢长度
        /// </summary>
        public int LeftLength { get; set; }

        /// <summary>
        /// 右肢长度
        /// </summary>
        public int RightLength { get; set; }

        /// <summary>
        /// 底边长度
        /// </summary>
        public int BottomLength { get; set; }

        /// <summary>
        /// 起点弯钩，可为空
        /// </summary>
        public Hook StartHook { get; set; }

        /// <summary>
        /// 终点弯钩，可为空
        /// </summary>
        public Hook EndHook { get; set; }

        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }

        /// <summary>
        /// 朝向（单位向量）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }
    }
}
