// Small stand-in replacement for CadLib written for XB, not the library: 2D/3D points, vectors and
// 4x4 transforms, only as far as the Drawing code uses them. The math is computed for real.
namespace WW.Math
{
    public struct Point2D
    {
        public double X;
        public double Y;

        public static readonly Point2D Zero = new Point2D(0, 0);

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static Point2D GetMidPoint(Point2D a, Point2D b)
        {
            return new Point2D((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        /// <summary>
        /// Whether the two points lie within 1e-6 of each other on both axes.
        /// </summary>
        public static bool AreApproxEqual(Point2D a, Point2D b)
        {
            return System.Math.Abs(a.X - b.X) < 1e-6 && System.Math.Abs(a.Y - b.Y) < 1e-6;
        }

        public static Point2D operator +(Point2D p, Vector2D v) => new Point2D(p.X + v.X, p.Y + v.Y);
        public static Point2D operator -(Point2D p, Vector2D v) => new Point2D(p.X - v.X, p.Y - v.Y);
        public static Vector2D operator -(Point2D a, Point2D b) => new Vector2D(a.X - b.X, a.Y - b.Y);

        // A 2D point is the 3D point on the z = 0 plane.
        public static implicit operator Point3D(Point2D p) => new Point3D(p.X, p.Y, 0);
    }

    public struct Point3D
    {
        public double X;
        public double Y;
        public double Z;

        public static readonly Point3D Zero = new Point3D(0, 0, 0);

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Point3D operator +(Point3D p, Vector3D v) => new Point3D(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3D operator -(Point3D p, Vector3D v) => new Point3D(p.X - v.X, p.Y - v.Y, p.Z - v.Z);

        // Dropping z projects the point onto the XY plane.
        public static explicit operator Point2D(Point3D p) => new Point2D(p.X, p.Y);

        // The vector from the origin to the point.
        public static explicit operator Vector3D(Point3D p) => new Vector3D(p.X, p.Y, p.Z);
    }

    public struct Vector2D
    {
        public double X;
        public double Y;

        public static readonly Vector2D Zero = new Vector2D(0, 0);
        public static readonly Vector2D XAxis = new Vector2D(1, 0);
        public static readonly Vector2D YAxis = new Vector2D(0, 1);

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vector2D(Vector2D v)
        {
            X = v.X;
            Y = v.Y;
        }

        public double GetLength()
        {
            return System.Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>
        /// Scales the vector to length 1; a zero vector is left as it is.
        /// </summary>
        public void Normalize()
        {
            double length = GetLength();
            if (length > 0)
            {
                X /= length;
                Y /= length;
            }
        }

        /// <summary>
        /// Angle from +X in radians, counter-clockwise, in (-π, π].
        /// </summary>
        public double GetAngle()
        {
            return System.Math.Atan2(Y, X);
        }

        /// <summary>
        /// Unsigned angle between two vectors in radians, 0 to π.
        /// </summary>
        public static double GetAngle(Vector2D a, Vector2D b)
        {
            return System.Math.Atan2(System.Math.Abs(a.X * b.Y - a.Y * b.X), a.X * b.X + a.Y * b.Y);
        }

        public static Vector2D FromAngle(double angle)
        {
            return new Vector2D(System.Math.Cos(angle), System.Math.Sin(angle));
        }

        public static Vector2D Multiply(Vector2D v, double s) => new Vector2D(v.X * s, v.Y * s);

        public static Vector2D operator -(Vector2D v) => new Vector2D(-v.X, -v.Y);
        public static Vector2D operator +(Vector2D a, Vector2D b) => new Vector2D(a.X + b.X, a.Y + b.Y);
        public static Vector2D operator -(Vector2D a, Vector2D b) => new Vector2D(a.X - b.X, a.Y - b.Y);
        public static Vector2D operator *(Vector2D v, double s) => new Vector2D(v.X * s, v.Y * s);
        public static Vector2D operator *(double s, Vector2D v) => new Vector2D(v.X * s, v.Y * s);
        public static Vector2D operator /(Vector2D v, double s) => new Vector2D(v.X / s, v.Y / s);

        public static implicit operator Vector3D(Vector2D v) => new Vector3D(v.X, v.Y, 0);
        public static explicit operator Vector2D(Vector3D v) => new Vector2D(v.X, v.Y);
    }

    public partial struct Vector3D
    {
        public double X;
        public double Y;
        public double Z;

        public static readonly Vector3D XAxis = new Vector3D(1, 0, 0);
        public static readonly Vector3D YAxis = new Vector3D(0, 1, 0);
        public static readonly Vector3D ZAxis = new Vector3D(0, 0, 1);

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal double GetLength()
        {
            return System.Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public static Vector3D CrossProduct(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// Unsigned angle between two vectors in radians, 0 to π.
        /// </summary>
        public static double GetAngle(Vector3D a, Vector3D b)
        {
            double dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z;
            return System.Math.Atan2(CrossProduct(a, b).GetLength(), dot);
        }

        public static double DotProduct(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>
        /// Angle in radians turning a onto b counter-clockwise about the axis, 0 to 2π.
        /// </summary>
        public static double GetAngleAroundAxis(Vector3D a, Vector3D b, Vector3D axis)
        {
            double angle = System.Math.Atan2(DotProduct(axis, CrossProduct(a, b)) / axis.GetLength(), DotProduct(a, b));
            return angle < 0 ? angle + 2 * System.Math.PI : angle;
        }

        public static Vector3D Multiply(Vector3D v, double s) => new Vector3D(v.X * s, v.Y * s, v.Z * s);

        public static Vector3D operator *(Vector3D v, double s) => new Vector3D(v.X * s, v.Y * s, v.Z * s);
        public static Vector3D operator /(Vector3D v, double s) => new Vector3D(v.X / s, v.Y / s, v.Z / s);
        public static Vector3D operator -(Vector3D v) => new Vector3D(-v.X, -v.Y, -v.Z);
    }

    /// <summary>
    /// Linear 3x3 matrix given by the images of the X, Y and Z axes (its columns).
    /// </summary>
    public struct Matrix3D
    {
        private readonly Vector3D x, y, z;

        public Matrix3D(Vector3D xAxis, Vector3D yAxis, Vector3D zAxis)
        {
            x = xAxis;
            y = yAxis;
            z = zAxis;
        }

        public static Point3D operator *(Matrix3D m, Point3D p) => new Point3D(
            m.x.X * p.X + m.y.X * p.Y + m.z.X * p.Z,
            m.x.Y * p.X + m.y.Y * p.Y + m.z.Y * p.Z,
            m.x.Z * p.X + m.y.Z * p.Y + m.z.Z * p.Z);
    }

    /// <summary>
    /// B-spline helpers.
    /// </summary>
    public static class BSplineD
    {
        /// <summary>
        /// Knots for a spline of the degree through the control points: clamped (the ends repeated
        /// degree + 1 times) and uniform between for an open spline, uniform for a closed one.
        /// </summary>
        public static double[] CreateDefaultKnotValues(int degree, int controlPointCount, bool closed)
        {
            int count = controlPointCount + degree + 1;
            var knots = new double[count];
            for (int i = 0; i < count; i++)
            {
                knots[i] = closed ? i : System.Math.Min(System.Math.Max(i - degree, 0), controlPointCount - degree);
            }
            return knots;
        }
    }

    /// <summary>
    /// Affine 4x4 matrix acting on column vectors: p' = M·p.
    /// </summary>
    public partial struct Matrix4D
    {
        internal double M11, M12, M13, M14;
        internal double M21, M22, M23, M24;
        internal double M31, M32, M33, M34;

        public static Matrix4D Identity => new Matrix4D { M11 = 1, M22 = 1, M33 = 1 };

        internal Point3D Transform(Point3D p)
        {
            return new Point3D(
                M11 * p.X + M12 * p.Y + M13 * p.Z + M14,
                M21 * p.X + M22 * p.Y + M23 * p.Z + M24,
                M31 * p.X + M32 * p.Y + M33 * p.Z + M34);
        }

        internal Vector3D Transform(Vector3D v)
        {
            return new Vector3D(
                M11 * v.X + M12 * v.Y + M13 * v.Z,
                M21 * v.X + M22 * v.Y + M23 * v.Z,
                M31 * v.X + M32 * v.Y + M33 * v.Z);
        }

        internal Point2D Transform(Point2D p)
        {
            return (Point2D)Transform((Point3D)p);
        }

        /// <summary>
        /// Turn of the XY plane under this matrix: the angle of the image of +X.
        /// </summary>
        internal double RotationAngle
        {
            get
            {
                Vector3D x = Transform(Vector3D.XAxis);
                return System.Math.Atan2(x.Y, x.X);
            }
        }

        /// <summary>
        /// Scale of lengths in the XY plane, taken from the image of +X.
        /// </summary>
        internal double Scale => Transform(Vector3D.XAxis).GetLength();
    }

    public static partial class Transformation4D
    {
        public static Matrix4D Translation(double x, double y, double z)
        {
            Matrix4D m = Matrix4D.Identity;
            m.M14 = x;
            m.M24 = y;
            m.M34 = z;
            return m;
        }

        /// <summary>
        /// Rotation about the Y axis by the angle (radians).
        /// </summary>
        public static Matrix4D RotateY(double angle)
        {
            Matrix4D m = Matrix4D.Identity;
            m.M11 = m.M33 = System.Math.Cos(angle);
            m.M13 = System.Math.Sin(angle);
            m.M31 = -m.M13;
            return m;
        }
    }
}
