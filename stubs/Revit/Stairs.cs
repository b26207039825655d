// Stand-in for the Revit host (not Revit): what the stair commands call. A sweep along one straight
// horizontal line is the prism of its profile and keeps those faces; a ray finds the nearest of an
// element's planar faces; transaction groups keep their status; a family template names the levels,
// views and materials a new family document starts with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FindReferenceTarget
    {
        Element,
        Mesh,
        Edge,
        Curve,
        Face,
        All
    }

    public partial class Reference
    {
        /// <summary>Where a ray met the face; set on references a ReferenceIntersector hands out.</summary>
        public XYZ GlobalPoint { get; internal set; }
    }

    public partial class ReferenceWithContext
    {
        internal ReferenceWithContext(Reference reference, double proximity)
        {
            _reference = reference;
            Proximity = proximity;
        }

        private readonly Reference _reference;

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
        /// <summary>Whether a point of the face's plane lies inside its loops (even-odd, arcs sampled).</summary>
        internal bool Contains(XYZ point)
        {
            UV p = ToUV(point);
            bool inside = false;
            foreach (EdgeArray loop in EdgeLoops)
            {
                var pts = loop.SelectMany(e => Enumerable.Range(0, e.AsCurve() is Line ? 1 : 16)
                    .Select(i => e.AsCurve().Evaluate(i / (e.AsCurve() is Line ? 1.0 : 16.0), true))).Select(ToUV).ToList();
                for (int k = 0; k < pts.Count; k++)
                {
                    UV a = pts[k], b = pts[(k + 1) % pts.Count];
                    if (OnSegment(p, a, b))
                        return true;
                    if ((a.V > p.V) != (b.V > p.V) && p.U < a.U + (p.V - a.V) / (b.V - a.V) * (b.U - a.U))
                        inside = !inside;
                }
            }
            return inside;
        }

        private UV ToUV(XYZ point)
        {
            XYZ v = point - Origin;
            return new UV(v.DotProduct(XVector), v.DotProduct(YVector));
        }

        private static bool OnSegment(UV p, UV a, UV b)
        {
            UV ab = b - a, ap = p - a;
            double len = ab.U * ab.U + ab.V * ab.V;
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, (ap.U * ab.U + ap.V * ab.V) / len));
            return (a + ab * t).DistanceTo(p) < 1e-9;
        }
    }

    public partial class Sweep
    {
        /// <summary>
        /// Along one straight horizontal path the sweep is the prism of its profile: the profile's X
        /// runs along Z × path direction and its Y up from the path start. Its faces are the profile
        /// at both ends and a face along each straight edge; along any other path it has none.
        /// </summary>
        private void AddSolid()
        {
            if (Path.Count != 1 || !(Path[0] is Line path) || Math.Abs(path.Direction.Z) > 1e-9)
                return;
            XYZ d = path.Direction, xAxis = XYZ.BasisZ.CrossProduct(d), length = d * path.Length;
            var place = new Transform(Transform.Identity) { Origin = path.GetEndPoint(0), BasisX = xAxis, BasisY = XYZ.BasisZ, BasisZ = d };
            var loops = ProfileSymbol.Profile.Select(l => l.Select(c => c.CreateTransformed(place)).ToList()).ToList();
            var moved = loops.Select(l => l.Select(c => c.CreateTransformed(Transform.CreateTranslation(length))).ToList()).ToList();
            var faces = new List<Face>
            {
                new PlanarFace(place.Origin, XYZ.BasisZ, xAxis, loops),
                new PlanarFace(place.Origin + length, xAxis, XYZ.BasisZ, moved)
            };
            for (int i = 0; i < loops.Count; i++)
            {
                // The loop's turn (shoelace in the profile plane) tells which side of an edge is out.
                double turn = loops[i].Sum(c =>
                {
                    XYZ a = c.GetEndPoint(0) - place.Origin, b = c.GetEndPoint(1) - place.Origin;
                    return a.DotProduct(xAxis) * b.Z - b.DotProduct(xAxis) * a.Z;
                });
                // Direction × d points out of a counter-clockwise outer loop (and out of a clockwise hole).
                XYZ across = (turn > 0) == (i == 0) ? d : -d;
                foreach (Line line in loops[i].OfType<Line>())
                {
                    XYZ p0 = line.GetEndPoint(0), p1 = line.GetEndPoint(1);
                    var side = new List<Curve>
                    {
                        Line.CreateBound(p0, p1), Line.CreateBound(p1, p1 + length),
                        Line.CreateBound(p1 + length, p0 + length), Line.CreateBound(p0 + length, p0)
                    };
                    faces.Add(new PlanarFace(p0, line.Direction, across, new[] { side }));
                }
            }
            foreach (Face face in faces)
                face.Reference = new Reference(this, face);
            Geometry.Add(new Solid(faces));
        }
    }

    /// <summary>Forms joined into one: the elements it was made of.</summary>
    public partial class GeomCombination : Element
    {
        internal GeomCombination(Document document, IEnumerable<GenericForm> members) : base(document)
        {
            Members = members.ToList();
        }

        public IList<GenericForm> Members { get; }
    }

    public partial class CombinableElementArray : ElementArray<GenericForm> { }

    public partial class Document
    {
        public GeomCombination CombineElements(CombinableElementArray members) => new GeomCombination(this, members);

        private ProjectInfo _projectInfo;

        /// <summary>The project's information element, made with the first call.</summary>
        public ProjectInfo ProjectInformation => _projectInfo ?? (_projectInfo = new ProjectInfo(this));

        /// <summary>
        /// Makes what a family template names, one "Level|View3D|Material name" a line ('#' starts a
        /// comment).
        /// </summary>
        internal void AddTemplateElements(string templateFileName)
        {
            foreach (string line in File.ReadAllLines(templateFileName).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split(new[] { ' ' }, 2);
                string name = parts.Length > 1 ? parts[1] : string.Empty;
                switch (parts[0])
                {
                    case "Level":
                        new Level(this) { Name = name };
                        break;
                    case "View3D":
                        new View3D(this) { Name = name };
                        break;
                    case "Material":
                        new Material(this) { Name = name };
                        break;
                }
            }
        }
    }

    public partial class ProjectInfo : Element
    {
        internal ProjectInfo(Document document) : base(document) { }
    }

    public partial class View3D
    {
        public bool IsTemplate { get; set; }
    }

    public partial class Extrusion
    {
        /// <summary>The extrusion's start and end offsets as parameters.</summary>
        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            if (parameterId != BuiltInParameter.EXTRUSION_START_PARAM && parameterId != BuiltInParameter.EXTRUSION_END_PARAM)
                return null;
            Parameter parameter = LookupParameter(parameterId.ToString());
            if (parameter == null)
            {
                parameter = AddParameter(parameterId.ToString());
                parameter.Set(parameterId == BuiltInParameter.EXTRUSION_START_PARAM ? StartOffset : EndOffset);
            }
            return parameter;
        }
    }

    public partial class FamilySymbol
    {
        /// <summary>A new type of the same family under the name.</summary>
        public ElementType Duplicate(string name) => new FamilySymbol(Family) { Name = name };
    }

    public partial class Parameter
    {
        private ElementId _elementId;

        public bool Set(ElementId value)
        {
            _elementId = value;
            return true;
        }

        public ElementId AsElementId() => _elementId;
    }

    public partial class Transaction
    {
        public bool HasStarted() => _status == TransactionStatus.Started;
    }

    /// <summary>Groups transactions into one undo step; this stand-in keeps its status only.</summary>
    public partial class TransactionGroup : IDisposable
    {
        private TransactionStatus _status;

        public TransactionGroup(Document document, string name)
        {
            Name = name;
        }

        public string Name { get; }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction group has already been started.");
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Assimilate() => _status = TransactionStatus.Committed;

        public TransactionStatus RollBack() => _status = TransactionStatus.RolledBack;

        public TransactionStatus GetStatus() => _status;

        public void Dispose()
        {
            if (_status == TransactionStatus.Started)
                RollBack();
        }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;

    public partial class UIDocument
    {
        /// <summary>
        /// The user places instances of the type until Esc; there is no user here, so the prompt ends
        /// at once as Revit ends it on Esc, having placed none.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol) =>
            throw new Exceptions.OperationCanceledException("The user aborted the placement.");
    }
}
