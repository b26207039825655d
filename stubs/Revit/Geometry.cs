// Stand-in for the Revit host (not Revit): the geometry types XB calls, computing for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        private const double Tolerance = 1e-9;

        public XYZ() : this(0, 0, 0) { }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>
        /// Any index other than 0 or 1 returns Z in this stub, including negative and out-of-range
        /// values; Revit throws ArgumentOutOfRangeException for an index outside 0 to 2.
        /// </summary>
        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;
        public static XYZ operator /(XYZ a, double d) => new XYZ(a.X / d, a.Y / d, a.Z / d);

        public XYZ Add(XYZ source) => this + source;
        public XYZ Subtract(XYZ source) => this - source;
        public XYZ Multiply(double value) => this * value;
        /// <summary>
        /// In this stub, dividing by zero or a near-zero value yields infinite or NaN coordinates
        /// through plain double division; Revit's XYZ.Divide throws an ArgumentException for a
        /// value too close to zero.
        /// </summary>
        public XYZ Divide(double value) => this / value;
        public XYZ Negate() => -this;

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZeroLength() => GetLength() < Tolerance;

        public XYZ Normalize()
        {
            double length = GetLength();
            return length < Tolerance ? Zero : this / length;
        }

        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;

        public XYZ CrossProduct(XYZ source) =>
            new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);

        public double DistanceTo(XYZ source) => (this - source).GetLength();

        public double AngleTo(XYZ source)
        {
            double cos = DotProduct(source) / (GetLength() * source.GetLength());
            return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
        }

        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);

        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;

        public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
    }

    public partial class UV
    {
        public UV() : this(0, 0) { }

        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }

        public static UV Zero => new UV(0, 0);
        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
        public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);
        public static UV operator *(UV a, double d) => new UV(a.U * d, a.V * d);
        public static UV operator /(UV a, double d) => new UV(a.U / d, a.V / d);

        public double DistanceTo(UV source) => Math.Sqrt((U - source.U) * (U - source.U) + (V - source.V) * (V - source.V));
        public override string ToString() => $"({U}, {V})";
    }

    public partial class BoundingBoxUV
    {
        public BoundingBoxUV() { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }
        public UV Min { get; set; }
        public UV Max { get; set; }
    }

    public partial class Transform
    {
        public Transform(Transform source)
        {
            Origin = source.Origin;
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
        }

        private Transform() { }

        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;

        public static Transform Identity => new Transform();

        public static Transform CreateTranslation(XYZ vector) => new Transform { Origin = vector };

        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> rotate = v => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            var t = new Transform { BasisX = rotate(XYZ.BasisX), BasisY = rotate(XYZ.BasisY), BasisZ = rotate(XYZ.BasisZ) };
            t.Origin = origin - t.OfVector(origin);
            return t;
        }

        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;

        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);

        public Transform Multiply(Transform right) => new Transform
        {
            Origin = OfPoint(right.Origin),
            BasisX = OfVector(right.BasisX),
            BasisY = OfVector(right.BasisY),
            BasisZ = OfVector(right.BasisZ)
        };

        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

        public double Determinant => BasisX.DotProduct(BasisY.CrossProduct(BasisZ));

        public Transform Inverse
        {
            get
            {
                // Rows of the inverse matrix are the cross products of the columns, over the determinant.
                double det = Determinant;
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det;
                XYZ r1 = BasisZ.CrossProduct(BasisX) / det;
                XYZ r2 = BasisX.CrossProduct(BasisY) / det;
                var t = new Transform
                {
                    BasisX = new XYZ(r0.X, r1.X, r2.X),
                    BasisY = new XYZ(r0.Y, r1.Y, r2.Y),
                    BasisZ = new XYZ(r0.Z, r1.Z, r2.Z)
                };
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }
    }

    public partial class Plane
    {
        private Plane(XYZ origin, XYZ xVec, XYZ yVec, XYZ normal)
        {
            Origin = origin;
            XVec = xVec;
            YVec = yVec;
            Normal = normal;
        }

        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        public XYZ Normal { get; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            XYZ n = normal.Normalize();
            XYZ x = Math.Abs(n.Z) > 0.9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(n).Normalize();
            x = (x - n * x.DotProduct(n)).Normalize();
            return new Plane(origin, x, n.CrossProduct(x), n);
        }

    }

    public enum SetComparisonResult
    {
        Disjoint = 4,
        Overlap = 8,
        Subset = 16,
        Superset = 32,
        Equal = 64,
        BothEmpty = 2,
        LeftEmpty = 1,
        RightEmpty = 128
    }

    public partial class IntersectionResult
    {
        public XYZ XYZPoint { get; set; }
        public double Parameter { get; set; }
        public double Distance { get; set; }
    }

    public partial class IntersectionResultArray : IEnumerable<IntersectionResult>
    {
        private readonly List<IntersectionResult> _items = new List<IntersectionResult>();
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public IntersectionResult this[int index] => _items[index];
        public void Append(IntersectionResult item) => _items.Add(item);
        public IEnumerator<IntersectionResult> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class GeometryObject
    {
    }

    /// <summary>A bounded or unbounded curve parameterised from GetEndParameter(0) to GetEndParameter(1).</summary>
    public abstract partial class Curve : GeometryObject
    {
        protected const double Tolerance = 1e-9;

        public Reference Reference { get; internal set; }

        public abstract double Length { get; }

        public abstract double GetEndParameter(int index);

        /// <summary>The point at raw parameter t.</summary>
        protected abstract XYZ PointAt(double t);

        public XYZ GetEndPoint(int index) => PointAt(GetEndParameter(index));

        /// <summary>
        /// In this stub this always equals Length exactly, for lines and arcs alike; in Revit
        /// ApproximateLength is a quick estimate that may differ from the exact Length.
        /// </summary>
        public double ApproximateLength => Length;

        public XYZ Evaluate(double parameter, bool normalized)
        {
            double t = normalized ? GetEndParameter(0) + parameter * (GetEndParameter(1) - GetEndParameter(0)) : parameter;
            return PointAt(t);
        }

        /// <summary>Raw parameter of the point on the curve nearest to point, within its ends.</summary>
        protected abstract double ClosestParameter(XYZ point);

        public IntersectionResult Project(XYZ point)
        {
            double t = ClosestParameter(point);
            XYZ p = PointAt(t);
            return new IntersectionResult { XYZPoint = p, Parameter = t, Distance = p.DistanceTo(point) };
        }

        public double Distance(XYZ point) => Project(point).Distance;

        public bool IsInside(double parameter) =>
            parameter >= GetEndParameter(0) - Tolerance && parameter <= GetEndParameter(1) + Tolerance;

        public abstract Curve CreateTransformed(Transform transform);

        public abstract Curve CreateReversed();

        public Curve CreateOffset(double offsetDist, XYZ referenceVector) => CreateOffsetCore(offsetDist, referenceVector);

        protected abstract Curve CreateOffsetCore(double offsetDist, XYZ referenceVector);

        public abstract Curve Clone();

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        /// <summary>
        /// Disjoint when the curves don't meet, Overlap with the points where they cross; for two
        /// collinear lines that share a stretch, Equal, Subset (this inside curve) or Superset.
        /// </summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            var points = new List<XYZ>();
            if (this is Line l1 && curve is Line l2)
            {
                XYZ d1 = l1.Direction, d2 = l2.Direction;
                XYZ w = l2.Origin - l1.Origin;
                XYZ n = d1.CrossProduct(d2);
                if (n.GetLength() < 1e-9)
                {
                    if (w.CrossProduct(d1).GetLength() > 1e-9)
                        return SetComparisonResult.Disjoint;
                    return CompareCollinear(l1, l2, ref resultArray);
                }
                if (Math.Abs(w.DotProduct(n)) > 1e-9 * Math.Max(1, w.GetLength()))
                    return SetComparisonResult.Disjoint;
                double t1 = w.CrossProduct(d2).DotProduct(n) / n.DotProduct(n);
                double t2 = w.CrossProduct(d1).DotProduct(n) / n.DotProduct(n);
                if (l1.IsInside(t1) && l2.IsInside(t2))
                    points.Add(l1.Origin + d1 * t1);
            }
            else if (this is Arc || curve is Arc)
            {
                Arc arc = this as Arc ?? (Arc)curve;
                Curve other = ReferenceEquals(arc, this) ? curve : this;
                foreach (XYZ p in arc.IntersectPoints(other))
                    if (!points.Any(q => q.IsAlmostEqualTo(p, 1e-9)))
                        points.Add(p);
            }
            if (points.Count == 0)
                return SetComparisonResult.Disjoint;
            resultArray = new IntersectionResultArray();
            foreach (XYZ p in points)
                resultArray.Append(new IntersectionResult { XYZPoint = p, Parameter = ClosestParameter(p) });
            return SetComparisonResult.Overlap;
        }

        private static SetComparisonResult CompareCollinear(Line l1, Line l2, ref IntersectionResultArray resultArray)
        {
            XYZ d = l1.Direction;
            double a0 = l1.GetEndPoint(0).DotProduct(d);
            double a1 = l1.GetEndPoint(1).DotProduct(d);
            double b0 = l2.GetEndPoint(0).DotProduct(d);
            double b1 = l2.GetEndPoint(1).DotProduct(d);
            if (b0 > b1) { double t = b0; b0 = b1; b1 = t; }
            double tol = 1e-9;
            if (b0 > a1 + tol || a0 > b1 + tol)
                return SetComparisonResult.Disjoint;
            if (Math.Abs(a0 - b1) <= tol || Math.Abs(b0 - a1) <= tol)
            {
                // Collinear lines touching end to end meet in one point.
                resultArray = new IntersectionResultArray();
                XYZ p = Math.Abs(a0 - b1) <= tol ? l1.GetEndPoint(0) : l1.GetEndPoint(1);
                resultArray.Append(new IntersectionResult { XYZPoint = p });
                return SetComparisonResult.Overlap;
            }
            bool equal = Math.Abs(a0 - b0) <= tol && Math.Abs(a1 - b1) <= tol;
            if (equal)
                return SetComparisonResult.Equal;
            if (a0 >= b0 - tol && a1 <= b1 + tol)
                return SetComparisonResult.Subset;
            if (b0 >= a0 - tol && b1 <= a1 + tol)
                return SetComparisonResult.Superset;
            return SetComparisonResult.Overlap;
        }
    }

    public partial class Line : Curve
    {
        private readonly double _t0, _t1;

        private Line(XYZ origin, XYZ direction, double t0, double t1)
        {
            Origin = origin;
            Direction = direction;
            _t0 = t0;
            _t1 = t1;
        }

        public XYZ Origin { get; }
        public XYZ Direction { get; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double length = endpoint1.DistanceTo(endpoint2);
            // This stub rejects only lines shorter than 1e-6 feet; Revit's threshold is the
            // application's short-curve tolerance of about 0.00256 feet, so lines between the two
            // lengths are accepted here but throw ArgumentsInconsistentException in Revit.
            if (length < 1e-6)
                throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, (endpoint2 - endpoint1) / length, 0, length);
        }

        public override double Length => _t1 - _t0;

        public override double GetEndParameter(int index) => index == 0 ? _t0 : _t1;

        protected override XYZ PointAt(double t) => Origin + Direction * t;

        protected override double ClosestParameter(XYZ point)
        {
            double t = (point - Origin).DotProduct(Direction);
            return Math.Max(_t0, Math.Min(_t1, t));
        }

        public override Curve CreateTransformed(Transform transform) =>
            new Line(transform.OfPoint(Origin), transform.OfVector(Direction).Normalize(), _t0, _t1);

        public override Curve CreateReversed() => CreateBound(GetEndPoint(1), GetEndPoint(0));

        protected override Curve CreateOffsetCore(double offsetDist, XYZ referenceVector)
        {
            XYZ shift = Direction.CrossProduct(referenceVector).Normalize() * offsetDist;
            return new Line(Origin + shift, Direction, _t0, _t1);
        }

        public override Curve Clone() => new Line(Origin, Direction, _t0, _t1);
    }

    public partial class Arc : Curve
    {
        private readonly double _a0, _a1;

        private Arc(XYZ center, double radius, XYZ xDirection, XYZ yDirection, double a0, double a1)
        {
            Center = center;
            Radius = radius;
            XDirection = xDirection.Normalize();
            YDirection = yDirection.Normalize();
            _a0 = a0;
            _a1 = a1;
        }

        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        public XYZ Normal => XDirection.CrossProduct(YDirection).Normalize();

        /// <summary>
        /// This stub checks neither the radius nor the angles, so a zero or negative radius or an
        /// end angle not above the start angle still builds an arc; Revit throws for such
        /// arguments.
        /// </summary>
        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            new Arc(plane.Origin, radius, plane.XVec, plane.YVec, startAngle, endAngle);

        /// <summary>
        /// Revit requires xAxis and yAxis to be unit vectors at right angles and throws otherwise;
        /// this stub normalizes both silently in the constructor and never checks that they are
        /// perpendicular.
        /// </summary>
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
            new Arc(center, radius, xAxis, yAxis, startAngle, endAngle);

        /// <summary>The arc from end0 to end1 that passes through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0 - pointOnArc, b = end1 - pointOnArc;
            XYZ axb = a.CrossProduct(b);
            if (axb.GetLength() < 1e-9)
                throw new Exceptions.ArgumentsInconsistentException("The points are collinear.");
            XYZ center = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) / (2 * axb.DotProduct(axb));
            XYZ n = (end0 - center).CrossProduct(pointOnArc - center);
            if (n.GetLength() < 1e-9)
                n = (pointOnArc - center).CrossProduct(end1 - center);
            n = n.Normalize();
            XYZ x = (end0 - center).Normalize();
            XYZ y = n.CrossProduct(x);
            double radius = center.DistanceTo(end0);
            double end = AngleIn(end1 - center, x, y);
            double mid = AngleIn(pointOnArc - center, x, y);
            if (mid > end)
            {
                // pointOnArc lies on the other way round: turn the frame over.
                y = -y;
                end = AngleIn(end1 - center, x, y);
            }
            return new Arc(center, radius, x, y, 0, end);
        }

        private static double AngleIn(XYZ v, XYZ x, XYZ y)
        {
            double angle = Math.Atan2(v.DotProduct(y), v.DotProduct(x));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public override double Length => Radius * Math.Abs(_a1 - _a0);

        public override double GetEndParameter(int index) => index == 0 ? _a0 : _a1;

        protected override XYZ PointAt(double t) => Center + XDirection * (Radius * Math.Cos(t)) + YDirection * (Radius * Math.Sin(t));

        protected override double ClosestParameter(XYZ point)
        {
            double angle = AngleIn(point - Center, XDirection, YDirection);
            while (angle < _a0 - Tolerance)
                angle += 2 * Math.PI;
            if (angle <= _a1 + Tolerance)
                return angle;
            return GetEndPoint(0).DistanceTo(point) <= GetEndPoint(1).DistanceTo(point) ? _a0 : _a1;
        }

        /// <summary>Points where this arc meets a line or another arc lying in its plane.</summary>
        internal IEnumerable<XYZ> IntersectPoints(Curve other)
        {
            var candidates = new List<XYZ>();
            if (other is Line line)
            {
                XYZ d = line.Direction, f = line.Origin - Center;
                double b = f.DotProduct(d), c = f.DotProduct(f) - Radius * Radius;
                double disc = b * b - c;
                if (disc >= -1e-12)
                {
                    double s = Math.Sqrt(Math.Max(0, disc));
                    foreach (double t in new[] { -b - s, -b + s })
                        if (line.IsInside(t))
                            candidates.Add(line.Origin + d * t);
                }
            }
            else if (other is Arc arc)
            {
                double dist = Center.DistanceTo(arc.Center);
                if (dist > 1e-12 && dist <= Radius + arc.Radius + 1e-12 && dist >= Math.Abs(Radius - arc.Radius) - 1e-12)
                {
                    double a = (Radius * Radius - arc.Radius * arc.Radius + dist * dist) / (2 * dist);
                    double h = Math.Sqrt(Math.Max(0, Radius * Radius - a * a));
                    XYZ u = (arc.Center - Center) / dist;
                    XYZ v = Normal.CrossProduct(u);
                    candidates.Add(Center + u * a + v * h);
                    candidates.Add(Center + u * a - v * h);
                }
                candidates = candidates.Where(p => arc.Project(p).Distance < 1e-9).ToList();
            }
            return candidates.Where(p => Math.Abs((p - Center).DotProduct(Normal)) < 1e-9 && Project(p).Distance < 1e-9);
        }

        public override Curve CreateTransformed(Transform transform) =>
            new Arc(transform.OfPoint(Center), Radius, transform.OfVector(XDirection), transform.OfVector(YDirection), _a0, _a1);

        public override Curve CreateReversed()
        {
            // The same points run backwards: mirror the frame about X and swap the angles.
            return new Arc(Center, Radius, XDirection, -YDirection, -_a1, -_a0);
        }

        protected override Curve CreateOffsetCore(double offsetDist, XYZ referenceVector)
        {
            double sign = referenceVector.DotProduct(Normal) >= 0 ? 1 : -1;
            return new Arc(Center, Radius + sign * offsetDist, XDirection, YDirection, _a0, _a1);
        }

        public override Curve Clone() => new Arc(Center, Radius, XDirection, YDirection, _a0, _a1);
    }

    public partial class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> _curves = new List<Curve>();

        public void Append(Curve curve) => _curves.Add(curve);

        public bool IsOpen() => _curves.Count == 0 || !_curves.Last().GetEndPoint(1).IsAlmostEqualTo(_curves[0].GetEndPoint(0), 1e-6);

        /// <summary>
        /// This stub appends the curves as given, without checking that each one starts where the
        /// previous one ends; Revit's CurveLoop.Create throws an ArgumentException when the curves
        /// are not contiguous.
        /// </summary>
        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (Curve c in curves)
                loop.Append(c);
            return loop;
        }

        /// <summary>
        /// Each line moves by offsetDist to the side direction × normal gives (outward for a loop
        /// counterclockwise about the normal, as for an arc); neighbours are cut or
        /// extended to meet again. Lines only.
        /// </summary>
        public static CurveLoop CreateViaOffset(CurveLoop original, double offsetDist, XYZ normal)
        {
            var lines = original._curves.Select(c => (Line)c.CreateOffset(offsetDist, normal)).ToList();
            bool closed = !original.IsOpen();
            int n = lines.Count;
            var points = new List<XYZ>();
            for (int i = 0; i < n; i++)
            {
                if (i == 0 && !closed)
                {
                    points.Add(lines[0].GetEndPoint(0));
                    continue;
                }
                Line prev = lines[(i - 1 + n) % n], cur = lines[i];
                points.Add(MeetPoint(prev, cur) ?? cur.GetEndPoint(0));
            }
            points.Add(closed ? points[0] : lines[n - 1].GetEndPoint(1));
            var result = new CurveLoop();
            for (int i = 0; i < n; i++)
                result.Append(Line.CreateBound(points[i], points[i + 1]));
            return result;
        }

        private static XYZ MeetPoint(Line a, Line b)
        {
            XYZ n = a.Direction.CrossProduct(b.Direction);
            if (n.GetLength() < 1e-9)
                return null;
            XYZ w = b.Origin - a.Origin;
            double t = w.CrossProduct(b.Direction).DotProduct(n) / n.DotProduct(n);
            return a.Origin + a.Direction * t;
        }

        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.Exceptions
{
    public partial class ApplicationException : System.Exception
    {
        public ApplicationException(string message) : base(message) { }
    }

    public partial class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }

    public partial class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    public partial class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }

    public partial class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}
