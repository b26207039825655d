using Autodesk.Revit.DB;

namespace solraLor.XB.Utilities.ApiChange
{
    /// <summary>
    /// 随Revit版本变化的API
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// 以法向与原点创建平面
        /// </summary>
        public static Plane NewPlane(this XYZ normal, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(normal, origin);
        }
    }
}
