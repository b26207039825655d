using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace solraLor.XB.DB
{
    /// <summary>
    /// 直钢筋
    /// </summary>
    public class StraightRebar : PCRebar
    {
        /// <summary>
        /// 中点（英尺）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Center { get; set; }

        /// <summary>
        /// 钢筋方向（单位向量）
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal { get; set; }

        /// <summary>
        /// 起点弯钩
        /// </summary>
        public Hook StartHook { get; set; }

        /// <summary>
        /// 终点弯钩
        /// </summary>
        public Hook EndHook { get; set; }

        /// <summary>
        /// 绕钢筋方向的倾角（弧度）
        /// </summary>
        public double Rotation { get; set; }
    }
}
