// Stand-in for the Revit host (not Revit): what the model imports call beyond the rest. Levels by
// category; rotating a placed instance.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector
    {
        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            _elements = _elements.Where(e => e.Category?.Id.IntegerValue == (int)category);
            return this;
        }
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>Turns a placed instance's point (and its hand) by the angle about the axis.</summary>
        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
        {
            Element element = document.GetElement(elementId);
            Transform rotation = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.GetEndPoint(0));
            if (element.Location is LocationPoint point)
                element.Location = new LocationPoint { Point = rotation.OfPoint(point.Point), Rotation = point.Rotation + angle };
            if (element is FamilyInstance instance)
                instance.HandOrientation = rotation.OfVector(instance.HandOrientation);
        }
    }
}
