/*
 * A Shape that draws a dimension marker: a horizontal line of Length units starting at StartPoint,
 * with a short vertical tick through each end. Tick size follows ScalingFactor. Every property is
 * registered with AffectsRender and AffectsMeasure, so setting any of them re-measures and redraws
 * the shape. The geometry is rebuilt from the current property values each time DefiningGeometry
 * is read.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.FloorOpening.View
{
    /// <summary>
    /// 标注线
    /// </summary>
    public class DimensionShape : Shape
    {
        /// <summary>
        /// The default is 0. Like the other properties here, any change triggers both measure and
        /// render.
        /// </summary>
        public static readonly DependencyProperty AuxiliaryLengthProperty = DependencyProperty.Register("AuxiliaryLength", typeof(double), typeof(DimensionShape), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public double AuxiliaryLength
        {
            get => (double)GetValue(AuxiliaryLengthProperty);
            set => SetValue(AuxiliaryLengthProperty, value);
        }

        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point), typeof(DimensionShape), new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public Point StartPoint
        {
            get => (Point)GetValue(StartPointProperty);
            set => SetValue(StartPointProperty, value);
        }

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double), typeof(DimensionShape), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        /// <summary>
        /// With the default of 0, both end ticks have zero length and only the main line shows.
        /// </summary>
        public static readonly DependencyProperty ScalingFactorProperty = DependencyProperty.Register("ScalingFactor", typeof(double), typeof(DimensionShape), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public double ScalingFactor
        {
            get => (double)GetValue(ScalingFactorProperty);
            set => SetValue(ScalingFactorProperty, value);
        }

        public static readonly DependencyProperty VectorProperty = DependencyProperty.Register("Vector", typeof(Vector), typeof(DimensionShape), new FrameworkPropertyMetadata(new Vector(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public Vector Vector
        {
            get => (Vector)GetValue(VectorProperty);
            set => SetValue(VectorProperty, value);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Fixed unit vectors, so the line always runs along local X and the ticks along
                // local Y.
                Vector vA = new Vector(1.0, 0.0);
                Vector vB = new Vector(0, 1.0);
                LineGeometry lineGeometry = new LineGeometry(StartPoint, StartPoint + vA * Length);
                // Each tick reaches ScalingFactor / 100 above and below its end point. A
                // ScalingFactor of 500 gives a tick from y + 5 to y - 5, 10 units tall.
                LineGeometry lineGeometry2 = new LineGeometry(StartPoint + vB * ScalingFactor / 100, StartPoint - vB * ScalingFactor / 100);
                LineGeometry lineGeometry3 = new LineGeometry(StartPoint + vA * Length + vB * ScalingFactor / 100, StartPoint + vA * Length - vB * ScalingFactor / 100);
                var geometryCollection = new GeometryCollection();
                geometryCollection.Add(lineGeometry);
                geometryCollection.Add(lineGeometry2);
                geometryCollection.Add(lineGeometry3);
                // The three segments enclose no area, so only the stroke is visible.
                GeometryGroup geometryGroup = new GeometryGroup
                {
                    Children = geometryCollection
                };
                return geometryGroup;
            }
        }
    }
}
