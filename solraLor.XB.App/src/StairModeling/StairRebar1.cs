/*
 * Data record for a stair rebar with a flat start leg followed by a slope, serialized with
 * Newtonsoft.Json.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.DB;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Cad.Model.Tables;
using solraLor.XB.App.Drawing;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// The slope is stored as horizontal and vertical projections. Normal and Center use
    /// XyzJsonConverter.
    /// </summary>
    public class StairRebar1 : PCRebar
    {
        /// <summary>
        /// 钢筋面的法向量
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal;
        /// <summary>
        /// 圆心
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Center;
        /// <summary>
        /// 上平段长度
        /// </summary>
        public double StartStraightLength { get; set; }
        /// <summary>
        /// 斜段水平投影长度
        /// </summary>
        public double SlopeHorizontalLength { get; set; }
        /// <summary>
        /// 斜段垂直投影长度
        /// </summary>
        public double SlopeVerticalLength { get; set; }
    }
}
