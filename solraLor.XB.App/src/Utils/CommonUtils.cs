/*
 * Creates a sketch plane from a normal and an origin. If either the plane or the sketch plane
 * comes back null, it throws, so callers get a usable SketchPlane or an exception.
 */
namespace solraLor.XB.App.Utils
{
    #region Namespaces
    using System;
    using ApiChange;
    using Autodesk.Revit.DB;
    #endregion
    /// <summary>
    /// 常用的工具类
    /// </summary>
    public static class CommonUtils
    {
        /// <summary>
        /// 创建一个平面,用于草图模型线
        /// </summary>
        public static SketchPlane CreateSketchPlane(Document familyDoc, XYZ normal, XYZ origin)
        {
            Plane geomPlane = MultiVersionApi.NewPlane(normal, origin);
            if (geomPlane == null)
            {
                throw new Exception("创建平面失败.");
            }
            // A null plane is stopped above, before it can reach SketchPlane.Create.
            SketchPlane retVal = SketchPlane.Create(familyDoc, geomPlane);
            if (retVal == null)
            {
                throw new Exception("创建草图平面失败");
            }
            return retVal;
        }
    }
}
