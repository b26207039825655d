// Stand-in for the Revit host (not Revit): what the stair commands call beyond the rest. A sweep
// along one straight horizontal line is the prism of its profile and keeps those faces; a ray finds
// the nearest of an element's planar faces.
using System;
using System.Collections.Generic;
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

    public partial class View3D
    {
        public bool IsTemplate { get; set; }
    }
}
