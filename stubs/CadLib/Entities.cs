// Small stand-in replacement for CadLib written for XB, not the library: the drawing entities the
// Drawing code builds (line, circle, arc, light polyline, text, insert, wipeout, leader). Angles are
// radians here and degrees in the DXF text.
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    public partial struct EntityColor
    {
        // Null means "by layer" (ACI 256), so a default EntityColor follows its layer.
        private readonly short? index;

        private EntityColor(short index)
        {
            this.index = index;
        }

        internal short Index => index ?? 256;

        public static EntityColor CreateFromColorIndex(short colorIndex)
        {
            return new EntityColor(colorIndex);
        }
    }

    public abstract partial class DxfEntity
    {
        public DxfLayer Layer { get; set; }
        public EntityColor Color { get; set; }
        public DxfLineType LineType { get; set; }
        public double LineTypeScale { get; set; } = 1;

        /// <summary>
        /// Moves, turns and scales the entity itself by the matrix (translation, rotation and
        /// uniform scale in the XY plane).
        /// </summary>
        public void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Transform(matrix);
        }

        internal abstract void Transform(Matrix4D m);

        internal void CopyEntityFrom(DxfEntity from, CloneContext context)
        {
            Layer = context.Resolve(from.Layer);
            LineType = context.Resolve(from.LineType);
            Color = from.Color;
            LineTypeScale = from.LineTypeScale;
        }
    }

    public partial class DxfLine : DxfEntity
    {
        public DxfLine()
        {
        }

        public DxfLine(Point3D start, Point3D end)
        {
            Start = start;
            End = end;
        }

        public Point3D Start { get; set; }
        public Point3D End { get; set; }

        internal override void Transform(Matrix4D m)
        {
            Start = m.Transform(Start);
            End = m.Transform(End);
        }
    }

    public partial class DxfCircle : DxfEntity
    {
        public Point3D Center;
        public double Radius;

        public DxfCircle(Point3D center, double radius)
        {
            Center = center;
            Radius = radius;
        }

        internal override void Transform(Matrix4D m)
        {
            Center = m.Transform(Center);
            Radius *= m.Scale;
        }
    }

    public partial class DxfArc : DxfEntity
    {
        public Point3D Center;
        public double Radius;
        public double StartAngle;
        public double EndAngle;

        public DxfArc(Point3D center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        internal override void Transform(Matrix4D m)
        {
            Center = m.Transform(Center);
            Radius *= m.Scale;
            StartAngle += m.RotationAngle;
            EndAngle += m.RotationAngle;
        }
    }

    public static class DxfVertex2D
    {
        /// <summary>
        /// Bulge of an arc segment sweeping the given angle: tan(angle / 4); a negative angle turns
        /// clockwise.
        /// </summary>
        public static double GetBulgeFromIncludedAngle(double includedAngle)
        {
            return System.Math.Tan(includedAngle / 4);
        }
    }

    public partial class DxfLwPolyline : DxfEntity
    {
        public class Vertex
        {
            public Vertex(Point2D position)
            {
                Position = position;
                Bulge = 0;
            }

            public Vertex(Point2D position, double bulge)
            {
                Position = position;
                Bulge = bulge;
            }

            public Point2D Position { get; }
            public double X => Position.X;
            public double Y => Position.Y;
            /// <summary>
            /// Shape of the segment that starts at this vertex: 0 straight, else tan(sweep / 4).
            /// </summary>
            public double Bulge { get; set; }
        }

        public class VertexCollection : List<Vertex>
        {
            public void Add(Point2D position)
            {
                Add(new Vertex(position));
            }

            public void AddRange(IEnumerable<Point2D> positions)
            {
                AddRange(positions.Select(x => new Vertex(x)));
            }
        }

        public DxfLwPolyline()
        {
        }

        public DxfLwPolyline(IEnumerable<Point2D> vertices)
        {
            Vertices.AddRange(vertices);
        }

        public VertexCollection Vertices { get; private set; } = new VertexCollection();
        public bool Closed { get; set; }
        public double ConstantWidth { get; set; }
        internal double Elevation;

        internal override void Transform(Matrix4D m)
        {
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vertices[i] = new Vertex(m.Transform(Vertices[i].Position), Vertices[i].Bulge);
            }
            Elevation = m.Transform(new Point3D(0, 0, Elevation)).Z;
            ConstantWidth *= m.Scale;
        }
    }

    public enum TextHorizontalAlignment
    {
        Left = 0,
        Center = 1
    }

    public enum TextVerticalAlignment
    {
        Baseline = 0,
        Middle = 2
    }

    public partial class DxfText : DxfEntity
    {
        internal Point3D Position;

        public DxfText()
        {
        }

        public DxfText(string text, Point3D position, double height)
        {
            Text = text;
            Position = position;
            Height = height;
        }

        public string Text { get; set; } = "";
        public double Height { get; set; } = 1;
        public DxfTextStyle Style { get; set; }
        public TextHorizontalAlignment HorizontalAlignment { get; set; }
        public TextVerticalAlignment VerticalAlignment { get; set; }
        public double WidthFactor { get; set; } = 1;
        /// <summary>
        /// The anchor point for any alignment other than left/baseline.
        /// </summary>
        public Point3D? AlignmentPoint2 { get; set; }
        public double Rotation { get; set; }

        /// <summary>
        /// Width of the text's box along its baseline, estimated from the characters.
        /// </summary>
        public double BoxWidth => TextMetrics.GetWidth(Text, Height, WidthFactor);
        public double BoxHeight => Height;

        internal override void Transform(Matrix4D m)
        {
            Position = m.Transform(Position);
            if (AlignmentPoint2.HasValue)
            {
                AlignmentPoint2 = m.Transform(AlignmentPoint2.Value);
            }
            Height *= m.Scale;
            Rotation += m.RotationAngle;
        }
    }

    public partial class DxfInsert : DxfEntity
    {
        public DxfBlock Block;
        public Point3D InsertionPoint;
        // Block name read from a file, looked up once all blocks are read.
        internal string BlockName;

        public DxfInsert(DxfBlock block)
        {
            Block = block;
        }

        public DxfInsert(DxfBlock block, Point3D insertionPoint)
        {
            Block = block;
            InsertionPoint = insertionPoint;
        }

        public double Rotation { get; set; }
        public Vector3D ScaleFactor { get; set; } = new Vector3D(1, 1, 1);
        /// <summary>
        /// Normal of the insert's plane; -Z mirrors the block across the drawing's Y axis.
        /// </summary>
        public Vector3D ZAxis { get; set; } = Vector3D.ZAxis;
        public List<DxfAttribute> Attributes { get; } = new List<DxfAttribute>();

        internal override void Transform(Matrix4D m)
        {
            InsertionPoint = m.Transform(InsertionPoint);
            Rotation += m.RotationAngle;
            ScaleFactor = ScaleFactor * m.Scale;
            Attributes.ForEach(x => x.Transform(m));
        }
    }

    /// <summary>
    /// The tag, place and height of a block attribute's text.
    /// </summary>
    public class DxfAttributeDefinition : DxfText
    {
        public DxfAttributeDefinition(string tagString, Point3D position, double height) : base("", position, height)
        {
            TagString = tagString;
        }

        public string TagString { get; set; }
    }

    /// <summary>
    /// An insert's attribute: the definition's text with its own value.
    /// </summary>
    public class DxfAttribute : DxfText
    {
        public DxfAttribute(DxfAttributeDefinition definition, string value) : base(value, definition.Position, definition.Height)
        {
            TagString = definition.TagString;
            Layer = definition.Layer;
            Style = definition.Style;
        }

        public string TagString { get; set; }
    }

    /// <summary>
    /// A polygon that masks what lies beneath it.
    /// </summary>
    public partial class DxfWipeout : DxfEntity
    {
        internal List<Point2D> Polygon = new List<Point2D>();

        public void SetWipeoutPolygon(IEnumerable<Point2D> polygon)
        {
            Polygon = polygon.ToList();
        }

        internal override void Transform(Matrix4D m)
        {
            Polygon = Polygon.Select(m.Transform).ToList();
        }
    }

    /// <summary>
    /// An arrow at Origin and a line through the vertices.
    /// </summary>
    public partial class DxfLeader : DxfEntity
    {
        internal DxfDimensionStyle DimensionStyle;

        public DxfLeader(DxfDimensionStyle dimensionStyle)
        {
            DimensionStyle = dimensionStyle;
        }

        public Point3D Origin { get; set; }
        public List<Point3D> Vertices { get; private set; } = new List<Point3D>();
        public DxfDimensionStyleOverrides DimensionStyleOverrides { get; private set; } = new DxfDimensionStyleOverrides();

        internal override void Transform(Matrix4D m)
        {
            Origin = m.Transform(Origin);
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vertices[i] = m.Transform(Vertices[i]);
            }
        }
    }

    /// <summary>
    /// A B-spline by its degree, control points and knots.
    /// </summary>
    public class DxfSpline : DxfEntity
    {
        public int Degree { get; set; } = 3;
        public bool Closed { get; set; }
        public List<Point3D> ControlPoints { get; } = new List<Point3D>();
        public List<double> Knots { get; } = new List<double>();

        internal override void Transform(Matrix4D m)
        {
            for (int i = 0; i < ControlPoints.Count; i++)
            {
                ControlPoints[i] = m.Transform(ControlPoints[i]);
            }
        }
    }
}
