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

        /// <summary>
        /// 在过线的草图平面上创建模型线（水平线取水平面）
        /// </summary>
        public static ModelCurve CreateModelCurve(this Document doc, Curve curve)
        {
            XYZ start = curve.GetEndPoint(0);
            XYZ direction = (curve.GetEndPoint(1) - start).Normalize();
            XYZ side = XYZ.BasisZ.CrossProduct(direction);
            XYZ normal = side.IsZeroLength() ? XYZ.BasisX : direction.CrossProduct(side).Normalize();
            return doc.FamilyCreate.NewModelCurve(curve, doc.CreateSketchPlane(normal, start));
        }

        /// <summary>
        /// 是否叠合板族文档：族文档，其族存有叠合板数据（pcFloorData）
        /// </summary>
        public static bool IsPcFloorFamily(this Document doc)
        {
            if (!doc.IsFamilyDocument || doc.OwnerFamily == null)
            {
                return false;
            }
            return doc.OwnerFamily.GetEntitySchemaGuids()
                .Select(Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup)
                .Any(schema => schema?.GetField("pcFloorData") != null);
        }
    }
}
