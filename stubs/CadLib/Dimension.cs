// Small stand-in replacement for CadLib written for XB, not the library: aligned and linear
// dimensions. GenerateBlock builds the dimension's graphics (see Drawing.cs) into an anonymous
// block that the writer puts out with it.
using WW.Cad.Drawing.Data;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    public abstract partial class DxfDimension : DxfEntity
    {
        public DxfDimensionStyle DimensionStyle;
        public DxfBlock Block;
        // Block and style names read from a file, looked up once all blocks are read.
        internal string BlockName;
        internal Point3D TextPosition;

        internal DxfDimension(DxfDimensionStyle dimensionStyle)
        {
            DimensionStyle = dimensionStyle;
        }

        public Point3D ExtensionLine1StartPoint { get; set; }
        public Point3D ExtensionLine2StartPoint { get; set; }
        /// <summary>
        /// Any point on the dimension line.
        /// </summary>
        public Point3D DimensionLineLocation { get; set; }
        public bool UseTextMiddlePoint { get; set; }
        /// <summary>
        /// Where the text goes when UseTextMiddlePoint is set: a fixed world position, which
        /// TransformMe leaves where it is (callers give it already placed).
        /// </summary>
        public Point3D TextMiddlePoint { get; set; }
        /// <summary>
        /// Text shown instead of the measurement; "&lt;&gt;" in it stands for the measurement.
        /// </summary>
        public string Text { get; set; }
        public DxfDimensionStyleOverrides DimensionStyleOverrides { get; private set; } = new DxfDimensionStyleOverrides();

        /// <summary>
        /// Direction along which the distance is measured.
        /// </summary>
        internal abstract Vector2D MeasureDirection { get; }

        /// <summary>
        /// Builds the dimension lines, arrows and text from the current points and style.
        /// </summary>
        public void GenerateBlock()
        {
            Block = DimensionGraphics.Build(this, out TextPosition);
        }

        internal override void Transform(Matrix4D m)
        {
            ExtensionLine1StartPoint = m.Transform(ExtensionLine1StartPoint);
            ExtensionLine2StartPoint = m.Transform(ExtensionLine2StartPoint);
            DimensionLineLocation = m.Transform(DimensionLineLocation);
            // The graphics no longer match; they are built again before writing.
            Block = null;
        }

        public class Aligned : DxfDimension
        {
            public Aligned(DxfDimensionStyle dimensionStyle) : base(dimensionStyle)
            {
            }

            internal override Vector2D MeasureDirection => (Point2D)ExtensionLine2StartPoint - (Point2D)ExtensionLine1StartPoint;
        }

        /// <summary>
        /// A radius: the dimension line runs from the centre to the point on the arc.
        /// </summary>
        public class Radial : DxfDimension
        {
            public Radial(DxfDimensionStyle dimensionStyle) : base(dimensionStyle)
            {
                Text = "R<>";
            }

            public Point3D Center
            {
                get => ExtensionLine1StartPoint;
                set => ExtensionLine1StartPoint = DimensionLineLocation = value;
            }

            public Point3D ArcLineIntersectionPoint
            {
                get => ExtensionLine2StartPoint;
                set => ExtensionLine2StartPoint = value;
            }

            internal override Vector2D MeasureDirection => (Point2D)ExtensionLine2StartPoint - (Point2D)ExtensionLine1StartPoint;
        }

        public class Linear : DxfDimension
        {
            public Linear(DxfDimensionStyle dimensionStyle) : base(dimensionStyle)
            {
            }

            /// <summary>
            /// Angle of the dimension line from +X in radians: 0 measures along X, π/2 along Y.
            /// </summary>
            public double Rotation { get; set; }

            internal override Vector2D MeasureDirection => Vector2D.FromAngle(Rotation);

            internal override void Transform(Matrix4D m)
            {
                base.Transform(m);
                Rotation += m.RotationAngle;
            }
        }
    }
}
