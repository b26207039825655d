/*
 * Draws a dimension marker as a WPF shape: a straight main line of Length starting at StartPoint,
 * with a short vertical tick crossing each end whose half-height is ScalingFactor / 100. All five
 * properties are registered with AffectsMeasure and AffectsRender, so setting any of them makes
 * WPF measure and render again. The geometry is rebuilt from the current property values on every
 * read of DefiningGeometry, and the main line lies on the x axis because it is built from the unit
 * vector (1, 0).
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
namespace solraLor.XB.App.PCF.Views
{
    public class DimensionShape : Shape
    {
        public static readonly DependencyProperty AuxiliaryLengthProperty = DependencyProperty.Register(
            "AuxiliaryLength", typeof(double), typeof(DimensionShape),
            new FrameworkPropertyMetadata(0d,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register(
            "StartPoint", typeof(Point), typeof(DimensionShape),
            new FrameworkPropertyMetadata(new Point(),
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(
            "Length", typeof(double), typeof(DimensionShape),
            new FrameworkPropertyMetadata(0d,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The default of 0 collapses both end ticks to zero length, so ticks only appear once a
        /// non-zero ScalingFactor is set.
        /// </summary>
        public static readonly DependencyProperty ScalingFactorProperty = DependencyProperty.Register(
            "ScalingFactor", typeof(double), typeof(DimensionShape),
            new FrameworkPropertyMetadata(0d,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty VectorProperty = DependencyProperty.Register(
            "Vector", typeof(Vector), typeof(DimensionShape),
            new FrameworkPropertyMetadata(new Vector(),
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public double AuxiliaryLength
        {
            get => (double)GetValue(AuxiliaryLengthProperty);
            set => SetValue(AuxiliaryLengthProperty, value);
        }

        public Point StartPoint
        {
            get => (Point)GetValue(StartPointProperty);
            set => SetValue(StartPointProperty, value);
        }

        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        public double ScalingFactor
        {
            get => (double)GetValue(ScalingFactorProperty);
            set => SetValue(ScalingFactorProperty, value);
        }

        public Vector Vector
        {
            get => (Vector)GetValue(VectorProperty);
            set => SetValue(VectorProperty, value);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var xVector = new Vector(1, 0);
                var yVector = new Vector(0, 1); 
                var mainLine = new LineGeometry(StartPoint, StartPoint + xVector * Length);
                // The left tick is centred on StartPoint: with StartPoint (10, 20) and
                // ScalingFactor 500 it runs from (10, 25) to (10, 15), because the offset is (0,
                // 1) * 500 / 100 = (0, 5).
                var leftofsetLine = new LineGeometry(StartPoint + yVector * ScalingFactor / 100, StartPoint - yVector * ScalingFactor / 100);
                // The right tick is the same tick moved to the end of the main line: with the
                // values above and Length 80 it runs from (90, 25) to (90, 15). A negative Length
                // puts this end to the left of StartPoint.
                var rightofsetLine = new LineGeometry(StartPoint + xVector * Length + yVector * ScalingFactor / 100, StartPoint + xVector * Length - yVector * ScalingFactor / 100);
                
                var groupsplit = new GeometryCollection();
                groupsplit.Add(mainLine);
                groupsplit.Add(leftofsetLine);
                groupsplit.Add(rightofsetLine);
                // Line geometries enclose no area, so the shape shows only through its Stroke, and
                // Fill has no visible effect on it.
                return new GeometryGroup { Children = groupsplit };
            }
        }
    }
}
