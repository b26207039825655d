// Stand-in for the Revit host (not Revit): what slab making calls. A floor made from its sketch
// profile with the solid of that profile and thickness; levels by category; walls' types; rays
// cast against the planar faces of the elements' solids; rotating an element's location; hiding
// an element in a view.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Floor
    {
        /// <summary>
        /// A floor of the closed profile (lines in plan): its top at the level's elevation plus the
        /// offset, the thickness below it; on the level, its parameters 标高, 厚度 and 自标高的高度偏移.
        /// </summary>
        public Floor(Document document, CurveArray profile, Level level, double thickness, double offset = 0) : base(document)
        {
            double top = level.Elevation + offset;
            var lines = profile.Cast<Line>().Select(l => Line.CreateBound(
                new XYZ(l.GetEndPoint(0).X, l.GetEndPoint(0).Y, top), new XYZ(l.GetEndPoint(1).X, l.GetEndPoint(1).Y, top))).ToList();
            XYZ down = -XYZ.BasisZ * thickness;
            var bottom = lines.Select(l => (Curve)l.CreateTransformed(Transform.CreateTranslation(down))).ToList();
            var faces = new List<Face>
            {
                new PlanarFace(lines[0].GetEndPoint(0), XYZ.BasisX, XYZ.BasisY, new[] { lines.Cast<Curve>() }),
                new PlanarFace(bottom[0].GetEndPoint(0), XYZ.BasisY, XYZ.BasisX, new[] { bottom })
            };
            foreach (Line line in lines)
            {
                XYZ p0 = line.GetEndPoint(0), p1 = line.GetEndPoint(1);
                var side = new List<Curve>
                {
                    Line.CreateBound(p0, p1), Line.CreateBound(p1, p1 + down),
                    Line.CreateBound(p1 + down, p0 + down), Line.CreateBound(p0 + down, p0)
                };
                faces.Add(new PlanarFace(p0, (p1 - p0).Normalize(), XYZ.BasisZ, new[] { side }));
            }
            foreach (Face face in faces)
                face.Reference = new Reference(this, face);
            Geometry.Add(new Solid(faces));
            LevelId = level.Id;
            AddParameter("标高").Set(level.Id);
            AddParameter("厚度").Set(thickness);
            AddParameter("自标高的高度偏移").Set(offset);
        }
    }

    public partial class WallType : ElementType
    {
        public WallType(Document document) : base(document) { }
    }

    public partial class Wall
    {
        public WallType WallType { get; set; }
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            _elements = _elements.Where(e => e.Category?.Id.IntegerValue == (int)category);
            return this;
        }
    }

    public partial class View
    {
        private readonly HashSet<ElementId> _hidden = new HashSet<ElementId>();

        /// <summary>The stand-in keeps one set of elements hidden in the view.</summary>
        public void HideElementTemporary(ElementId elementId) => _hidden.Add(elementId);

        internal bool Hides(ElementId elementId) => _hidden.Contains(elementId);
    }

    public partial class Element
    {
        public bool IsHidden(View view) => view.Hides(Id);
    }

    public partial class ReferenceIntersector
    {
        /// <summary>Casts rays against the planar faces of every element's solids.</summary>
        public ReferenceIntersector(View3D view3d)
        {
            _view = view3d;
        }

        /// <summary>Every face the ray from origin along direction meets, each with its hit point.</summary>
        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            XYZ d = direction.Normalize();
            var found = new List<ReferenceWithContext>();
            foreach (Element element in _view.Document.Elements.ToList())
            {
                foreach (PlanarFace face in element.Geometry.OfType<Solid>().SelectMany(s => s.Faces).OfType<PlanarFace>())
                {
                    double along = d.DotProduct(face.FaceNormal);
                    if (System.Math.Abs(along) < 1e-9)
                        continue;
                    double t = (face.Origin - origin).DotProduct(face.FaceNormal) / along;
                    XYZ hit = origin + d * t;
                    if (t < 0 || !face.Contains(hit))
                        continue;
                    found.Add(new ReferenceWithContext(new Reference(element, face) { GlobalPoint = hit }, t));
                }
            }
            return found;
        }
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>Turns the element's location (and its hand) by the angle about the axis.</summary>
        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
        {
            Element element = document.GetElement(elementId);
            Transform rotation = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.GetEndPoint(0));
            if (element.Location is LocationPoint point)
                element.Location = new LocationPoint { Point = rotation.OfPoint(point.Point), Rotation = point.Rotation + angle };
            else if (element.Location is LocationCurve curve)
                element.Location = new LocationCurve { Curve = curve.Curve.CreateTransformed(rotation) };
            if (element is FamilyInstance instance)
                instance.HandOrientation = rotation.OfVector(instance.HandOrientation);
        }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        /// <summary>The host's one application.</summary>
        public UIApplication Application => UIApplication.Current;
    }
}
