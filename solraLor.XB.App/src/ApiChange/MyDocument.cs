/*
 * Static helpers create Revit elements: a tag on a view, and ducts built either between two points
 * or from a connector to a point. Each method edits the document passed in, so callers need the
 * open transaction that Revit requires for changes. Both duct helpers place the duct on the active
 * view's level.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Linq;
namespace solraLor.XB.App.ApiChange
{
    public class MyDocument
    {
        public static IndependentTag NewTag(Document document, View view, Element element, bool leader, TagMode tagMode, TagOrientation tagOrientation, XYZ point)
        {
            IndependentTag res = null;
            // All arguments go straight to Document.Create.NewTag, and its result is returned
            // unchanged.
            res = document.Create.NewTag(view, element, leader, tagMode, tagOrientation, point);
            return res;
        }
        public static Duct NewDuct(Document document, XYZ point1, XYZ point2, DuctType ductType)
        {
            // First throws when no element passes both filters; otherwise the first match's id is
            // used.
            var systemTypeId = new FilteredElementCollector(document)
                .WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_DuctSystem))
                .WherePasses(new ElementClassFilter(typeof(MechanicalSystemType)))
                .ToElementIds()
                .First();
            // The duct goes on the active view's level, so the active view must have one.
            return Duct.Create(document, systemTypeId, ductType.Id, document.ActiveView.LevelId, point1, point2);
        }
        public static Duct NewDuct(Document document, Connector connector, XYZ point, DuctType ductType)
        {
            var systemTypeId = new FilteredElementCollector(document)
                .WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_DuctSystem))
                .WherePasses(new ElementClassFilter(typeof(MechanicalSystem)))
                .ToElementIds()
                .FirstOrDefault();
            // The duct starts at connector and ends at point, on the active view's level.
            return Duct.Create(document, ductType.Id, document.ActiveView.LevelId, connector, point);
        }
    }
}
