// Stand-in for the Revit host (not Revit): faces and solids. There is no solid modeller: a face
// is a planar region made of its edge loops, a solid the faces it was built from.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Edge : GeometryObject
    {
        private readonly Curve _curve;

        public Edge(Curve curve)
        {
            _curve = curve;
        }

        public Curve AsCurve() => _curve;
    }

    public partial class EdgeArray : IEnumerable<Edge>
    {
        private readonly List<Edge> _edges = new List<Edge>();
        public void Append(Edge edge) => _edges.Add(edge);
        public int Size => _edges.Count;
        public IEnumerator<Edge> GetEnumerator() => _edges.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class EdgeArrayArray : IEnumerable<EdgeArray>
    {
        private readonly List<EdgeArray> _loops = new List<EdgeArray>();
        public void Append(EdgeArray loop) => _loops.Add(loop);
        public int Size => _loops.Count;
        public IEnumerator<EdgeArray> GetEnumerator() => _loops.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class Face : GeometryObject
    {
        public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();

        public abstract double Area { get; }

        public IList<CurveLoop> GetEdgesAsCurveLoops() =>
            EdgeLoops.Select(loop => CurveLoop.Create(loop.Select(e => e.AsCurve()).ToList())).ToList();

        public abstract XYZ Evaluate(UV params_);

        public abstract XYZ ComputeNormal(UV point);

        public abstract BoundingBoxUV GetBoundingBox();
    }

    /// <summary>A planar face: UV are lengths along XVector and YVector from Origin.</summary>
    public partial class PlanarFace : Face
    {
        /// <summary>A face bounded by the loops; the first is the outer boundary, the rest holes.</summary>
        public PlanarFace(XYZ origin, XYZ xVector, XYZ yVector, IEnumerable<IEnumerable<Curve>> loops)
        {
            Origin = origin;
            XVector = xVector.Normalize();
            YVector = yVector.Normalize();
            foreach (var loop in loops)
            {
                var edges = new EdgeArray();
                foreach (Curve c in loop)
                    edges.Append(new Edge(c));
                EdgeLoops.Append(edges);
            }
        }

        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal => XVector.CrossProduct(YVector).Normalize();

        private IEnumerable<UV> LoopPoints(EdgeArray loop) =>
            loop.Select(e => e.AsCurve().GetEndPoint(0) - Origin).Select(v => new UV(v.DotProduct(XVector), v.DotProduct(YVector)));

        /// <summary>Outer loop area less the holes (shoelace over the edges' start points).</summary>
        public override double Area
        {
            // Only edge start points enter the sum, so arc edges count as straight chords; Revit
            // measures the true curved boundary.
            get
            {
                double area = 0;
                int i = 0;
                foreach (EdgeArray loop in EdgeLoops)
                {
                    var pts = LoopPoints(loop).ToList();
                    double a = 0;
                    for (int k = 0; k < pts.Count; k++)
                    {
                        UV p = pts[k], q = pts[(k + 1) % pts.Count];
                        a += p.U * q.V - q.U * p.V;
                    }
                    area += (i++ == 0 ? 1 : -1) * System.Math.Abs(a) / 2;
                }
                return area;
            }
        }

        public override XYZ Evaluate(UV params_) => Origin + XVector * params_.U + YVector * params_.V;

        public override XYZ ComputeNormal(UV point) => FaceNormal;

        public override BoundingBoxUV GetBoundingBox()
        {
            // Bounds come from edge start points alone, so the bulge of an arc edge is missed,
            // unlike in Revit.
            var pts = EdgeLoops.SelectMany(LoopPoints).ToList();
            return new BoundingBoxUV(pts.Min(p => p.U), pts.Min(p => p.V), pts.Max(p => p.U), pts.Max(p => p.V));
        }
    }

    public partial class FaceArray : IEnumerable<Face>
    {
        private readonly List<Face> _faces = new List<Face>();
        public void Append(Face face) => _faces.Add(face);
        public int Size => _faces.Count;
        public IEnumerator<Face> GetEnumerator() => _faces.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Point : GeometryObject
    {
    }

    public partial class Solid : GeometryObject
    {
        public Solid(IEnumerable<Face> faces)
        {
            foreach (Face face in faces)
                Faces.Append(face);
        }

        public FaceArray Faces { get; } = new FaceArray();
    }
}
