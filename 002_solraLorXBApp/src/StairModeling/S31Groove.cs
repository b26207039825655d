using Autodesk.Revit.DB;

using solraLor.XB.DB;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// S31槽道
    /// </summary>
    public class S31Groove : Embedded
    {
        /// <summary>
        /// This is where the channel is placed and the normal of its host face.
        /// </summary>
        public XYZ Location { get; set; }
        public XYZ HostfaceNormal { get; set; }
    }
}
