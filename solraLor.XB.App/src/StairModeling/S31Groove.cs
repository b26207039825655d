/*
 * Holds an S31 groove's Revit location point and host face normal, each serialized to JSON through
 * XyzJsonConverter.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;

using solraLor.XB.DB;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// S31槽道
    /// </summary>
    public class S31Groove : Embedded
    {
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Location { get; set; }
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ HostfaceNormal { get; set; }
    }
}
