// Small stand-in replacement for CadLib written for XB, not the library: hatches with polyline and
// circle boundary paths and a line pattern.
using System;
using System.Collections.Generic;
using System.Linq;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// This stub defines only the predefined pattern type (1); DXF hatch pattern types also use 0
    /// for user-defined and 2 for custom patterns, and neither has a member here.
    /// </summary>
    public enum HatchPatternType
    {
        Predefined = 1
    }

    /// <summary>
    /// This stub has no member for value 2. DXF hatch styles use 0 for normal (odd parity), 1 for
    /// outermost and 2 for filling the entire area.
    /// </summary>
    public enum HatchStyle
    {
        Normal = 0,
        Outer = 1,
        Outermost = 1
    }

    [Flags]
    public enum BoundaryPathType
    {
        External = 1,
        Polyline = 2,
        Derived = 4,
        Outermost = 16
    }

    /// <summary>
    /// A hatch pattern: families of parallel dashed lines, in pattern units before the hatch's
    /// scale and angle.
    /// </summary>
    public class DxfPattern
    {
        internal class Line
        {
            internal double Angle;
            internal Point2D BasePoint;
            internal Vector2D Offset;
            internal List<double> Dashes = new List<double>();

            internal Line Clone()
            {
                return new Line { Angle = Angle, BasePoint = BasePoint, Offset = Offset, Dashes = new List<double>(Dashes) };
            }
        }

        internal string Name;
        internal List<Line> Lines = new List<Line>();

        /// <summary>
        /// A named pattern. ANSI31 (45° lines 3.175 apart) is known; other names start empty and
        /// keep what a file gives them.
        /// </summary>
        public DxfPattern(string name)
        {
            Name = name;
            if (string.Equals(name, "ANSI31", StringComparison.OrdinalIgnoreCase))
            {
                Lines.Add(new Line { Angle = System.Math.PI / 4, Offset = Vector2D.FromAngle(System.Math.PI * 3 / 4) * 3.175 });
            }
        }

        internal DxfPattern Clone()
        {
            var clone = new DxfPattern(Name);
            clone.Lines = Lines.Select(x => x.Clone()).ToList();
            return clone;
        }
    }

    public partial class DxfHatch : DxfEntity
    {
        public partial class BoundaryPath
        {
            public abstract class Edge
            {
                internal abstract Edge Clone();
                internal abstract void Transform(Matrix4D m);
            }

            public class ArcEdge : Edge
            {
                internal Point2D Center;
                internal double Radius;
                internal double StartAngle;
                internal double EndAngle;
                internal bool CounterClockWise = true;

                public static ArcEdge CreateCircle(Point3D center, double radius)
                {
                    return new ArcEdge { Center = (Point2D)center, Radius = radius, StartAngle = 0, EndAngle = 2 * System.Math.PI };
                }

                internal override Edge Clone()
                {
                    return (ArcEdge)MemberwiseClone();
                }

                internal override void Transform(Matrix4D m)
                {
                    Center = m.Transform(Center);
                    Radius *= m.Scale;
                    StartAngle += m.RotationAngle;
                    EndAngle += m.RotationAngle;
                }
            }

            public class Polyline
            {
                internal List<Point2D> Vertices;

                public Polyline(IEnumerable<Point2D> vertices)
                {
                    Vertices = vertices.ToList();
                }

                public bool Closed { get; set; }
            }

            public Polyline PolylineData { get; set; }
            public List<Edge> Edges { get; } = new List<Edge>();
            public BoundaryPathType Type { get; set; }

            public bool IsExternal
            {
                get => (Type & BoundaryPathType.External) != 0;
                set => Type = value ? Type | BoundaryPathType.External : Type & ~BoundaryPathType.External;
            }

            public bool IsOutermost
            {
                get => (Type & BoundaryPathType.Outermost) != 0;
                set => Type = value ? Type | BoundaryPathType.Outermost : Type & ~BoundaryPathType.Outermost;
            }

            internal BoundaryPath Clone()
            {
                var clone = new BoundaryPath { Type = Type };
                if (PolylineData != null)
                {
                    clone.PolylineData = new Polyline(PolylineData.Vertices) { Closed = PolylineData.Closed };
                }
                clone.Edges.AddRange(Edges.Select(x => x.Clone()));
                return clone;
            }

            internal void Transform(Matrix4D m)
            {
                if (PolylineData != null)
                {
                    PolylineData.Vertices = PolylineData.Vertices.Select(m.Transform).ToList();
                }
                Edges.ForEach(x => x.Transform(m));
            }
        }

        public HatchPatternType HatchPatternType { get; set; }
        public HatchStyle HatchStyle { get; set; }
        public DxfPattern Pattern { get; set; }
        public double Scale { get; set; } = 1;
        public double PixelSize { get; set; }
        public List<BoundaryPath> BoundaryPaths { get; private set; } = new List<BoundaryPath>();
        internal double PatternAngle;

        /// <summary>
        /// Makes this hatch a copy of another: pattern, style, boundaries and the entity's layer,
        /// line type and colour (those resolved through the context).
        /// </summary>
        public void CopyFrom(DxfEntity from, CloneContext cloneContext)
        {
            if (!(from is DxfHatch hatch))
            {
                throw new ArgumentException("A hatch can only copy another hatch.", nameof(from));
            }
            CopyEntityFrom(hatch, cloneContext);
            HatchPatternType = hatch.HatchPatternType;
            HatchStyle = hatch.HatchStyle;
            Pattern = hatch.Pattern?.Clone();
            Scale = hatch.Scale;
            PixelSize = hatch.PixelSize;
            PatternAngle = hatch.PatternAngle;
            BoundaryPaths.Clear();
            BoundaryPaths.AddRange(hatch.BoundaryPaths.Select(x => x.Clone()));
        }

        internal override void Transform(Matrix4D m)
        {
            BoundaryPaths.ForEach(x => x.Transform(m));
            PatternAngle += m.RotationAngle;
            Scale *= m.Scale;
        }
    }
}
