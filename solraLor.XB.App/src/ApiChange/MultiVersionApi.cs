/*
 * Static wrappers over Revit API calls. NewPlane builds a plane from a normal and an origin.
 * GetMaterial returns the first material whose name matches exactly; when none matches, it
 * duplicates the document's first material under that name and applies the color to its surface
 * and cut patterns.
 */
using Autodesk.Revit.DB;

using System.Linq;

namespace solraLor.XB.App.ApiChange
{
    public class MultiVersionApi
    {
        public static Plane NewPlane(XYZ normal, XYZ origin)
        {
            var res = Plane.CreateByNormalAndOrigin(normal, origin);
            return res;
        }

        public static Material GetMaterial(Document doc, string materialName, Color color)
        {
            var materials = new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>().ToList();
            var tempMaterial = materials.Where(a => a.Name == materialName).FirstOrDefault();
            if (tempMaterial == null)
            {
                // First() throws if the document contains no materials.
                tempMaterial = materials.First().Duplicate(materialName);
                tempMaterial.Color = color;
                tempMaterial.SurfacePatternColor = color;
                tempMaterial.CutPatternColor = color;
            }
            return tempMaterial;
        }
    }
}
