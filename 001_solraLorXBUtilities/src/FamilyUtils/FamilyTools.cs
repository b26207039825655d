using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace solraLor.XB.Utilities.FamilyUtils
{
    /// <summary>
    /// 族工具
    /// </summary>
    public static class FamilyTools
    {
        /// <summary>
        /// 获取文档中的族，没有则从族文件夹载入 name.rfa，载入失败返回null
        /// </summary>
        public static Family GetFamily(this Document doc, string name, string path)
        {
            var family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);
            if (family == null && !doc.LoadFamily(Path.Combine(path, name + ".rfa"), out family))
            {
                return null;
            }
            return family;
        }

        /// <summary>
        /// 以法向与原点创建草图平面
        /// </summary>
        public static SketchPlane CreateSketchPlane(this Document doc, XYZ normal, XYZ origin)
        {
            return SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(normal, origin));
        }
    }
}
