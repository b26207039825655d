// Small stand-in replacement for CadLib written for XB, not the library: a ray and a segment in
// the plane and where they cross.
namespace WW.Math.Geometry
{
    public partial struct Segment2D
    {
        public Point2D Start;
        public Point2D End;

        public Segment2D(Point2D start, Point2D end)
        {
            Start = start;
            End = end;
        }
    }

    public struct Ray2D
    {
        internal Point2D Origin;
        internal Vector2D Direction;

        public Ray2D(Point2D origin, Vector2D direction)
        {
            Origin = origin;
            Direction = direction;
        }

        /// <summary>
        /// The point where the ray meets the segment (ends included), or null when they miss or
        /// run parallel.
        /// </summary>
        public static Point2D? GetIntersection(Ray2D ray, Segment2D segment)
        {
            const double eps = 1e-9;
            Vector2D d = ray.Direction;
            Vector2D e = segment.End - segment.Start;
            double denom = Cross(d, e);
            if (System.Math.Abs(denom) < eps * (d.GetLength() * e.GetLength() + eps))
            {
                return null;
            }
            Vector2D w = segment.Start - ray.Origin;
            double t = Cross(w, e) / denom;
            double s = Cross(w, d) / denom;
            if (t < -eps || s < -eps || s > 1 + eps)
            {
                return null;
            }
            return ray.Origin + d * t;
        }

        private static double Cross(Vector2D a, Vector2D b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
    }
}
