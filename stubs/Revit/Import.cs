// Stand-in for the Revit host (not Revit): what the model imports call beyond the rest. Levels by
// category; a ray finds the nearest of an element's planar faces; rotating a placed instance.
using System;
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

    public partial class View3D
    {
        public bool IsTemplate { get; set; }
    }

    public enum FindReferenceTarget
    {
        Element,
        Face
    }

    public partial class Reference
    {
        /// <summary>Where a ray met the face; set on references a ReferenceIntersector hands out.</summary>
        public XYZ GlobalPoint { get; internal set; }
    }

    public partial class ReferenceWithContext
    {
        private readonly Reference _reference;

        internal ReferenceWithContext(Reference reference, double proximity)
        {
            _reference = reference;
            Proximity = proximity;
        }

        public double Proximity { get; }

        public Reference GetReference() => _reference;
    }

    /// <summary>Casts rays against the planar faces of one element's solids.</summary>
    public partial class ReferenceIntersector
    {
        private readonly ElementId _target;
        private readonly View3D _view;

        public ReferenceIntersector(ElementId targetElementId, FindReferenceTarget targetType, View3D view3d)
        {
            _target = targetElementId;
            _view = view3d;
        }

        /// <summary>The nearest face the ray from origin along direction meets, or null.</summary>
        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction)
        {
            Element element = _view.Document.GetElement(_target);
            if (element == null)
                return null;
            XYZ dir = direction.Normalize();
            ReferenceWithContext nearest = null;
            foreach (PlanarFace face in element.Geometry.OfType<Solid>().SelectMany(s => s.Faces).OfType<PlanarFace>())
            {
                double along = dir.DotProduct(face.FaceNormal);
                if (Math.Abs(along) < 1e-12)
                    continue;
                double t = (face.Origin - origin).DotProduct(face.FaceNormal) / along;
                if (t < 0 || (nearest != null && t >= nearest.Proximity))
                    continue;
                XYZ hit = origin + dir * t;
                if (face.Contains(hit))
                    nearest = new ReferenceWithContext(new Reference(element, face) { GlobalPoint = hit }, t);
            }
            return nearest;
        }
    }

    public partial class PlanarFace
    {
        /// <summary>Whether a point of the face's plane lies inside or on its loops (even-odd over the edges' ends).</summary>
        internal bool Contains(XYZ point)
        {
            UV Uv(XYZ p) => new UV((p - Origin).DotProduct(XVector), (p - Origin).DotProduct(YVector));
            UV q = Uv(point);
            bool inside = false;
            foreach (Curve c in EdgeLoops.SelectMany(loop => loop).Select(e => e.AsCurve()))
            {
                UV a = Uv(c.GetEndPoint(0)), b = Uv(c.GetEndPoint(1));
                UV ab = b - a, aq = q - a;
                if (Math.Abs(ab.U * aq.V - ab.V * aq.U) < 1e-9 && aq.U * ab.U + aq.V * ab.V >= -1e-9 && aq.U * ab.U + aq.V * ab.V <= ab.U * ab.U + ab.V * ab.V + 1e-9)
                    return true;
                if ((a.V > q.V) != (b.V > q.V) && q.U < a.U + (q.V - a.V) * (b.U - a.U) / (b.V - a.V))
                    inside = !inside;
            }
            return inside;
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
