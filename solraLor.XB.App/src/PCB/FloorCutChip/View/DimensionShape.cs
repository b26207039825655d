/*
 * Draws a dimension marker as a WPF shape: a line along the x-axis from StartPoint, with a short
 * perpendicular tick at each end, rebuilt from the dependency properties each time the geometry is
 * read. A multi-value converter turns a direction vector and a pivot point into a rotation
 * transform, which can turn such an axis-aligned figure to another direction.
 */
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.FloorCutChip.View
{
    public class DimensionShape : Shape
    {
        /// <summary>
        /// Every property here is registered with AffectsRender and AffectsMeasure, so changing any
        /// of them makes WPF measure and draw the shape again, which reads DefiningGeometry anew.
        /// </summary>
        public static readonly DependencyProperty AuxiliaryLengthProperty = DependencyProperty.Register("AuxiliaryLength",
            typeof(double), typeof(DimensionShape), new FrameworkPropertyMetadata(0d,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double AuxiliaryLength
        {
            get { return (double)GetValue(AuxiliaryLengthProperty); }
            set { SetValue(AuxiliaryLengthProperty, value); }
        }

        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point),
            typeof(DimensionShape), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double),
            typeof(DimensionShape), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// Each end tick reaches ScalingFactor / 100 above and below the line, so the default of 0
        /// gives zero-length ticks.
        /// </summary>
        public static readonly DependencyProperty ScalingFactorProperty = DependencyProperty.Register("ScalingFactor", typeof(double),
            typeof(DimensionShape), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double ScalingFactor
        {
            get { return (double)GetValue(ScalingFactorProperty); }
            set { SetValue(ScalingFactorProperty, value); }
        }

        public static readonly DependencyProperty VectorProperty = DependencyProperty.Register("Vector", typeof(Vector),
            typeof(DimensionShape), new FrameworkPropertyMetadata(new Vector(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Vector Vector
        {
            get { return (Vector)GetValue(VectorProperty); }
            set { SetValue(VectorProperty, value); }
        }

        /// <summary>
        /// New geometry objects are created on every read, so the result tracks the current
        /// property values.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                Vector xVector = new Vector(1, 0);
                Vector yVector = new Vector(0, 1);
                // The line runs along the x-axis; a negative Length draws it toward -x.
                LineGeometry centerLine = new LineGeometry(StartPoint, StartPoint + (xVector * Length));

                // Example: StartPoint (10,20), Length 50 and ScalingFactor 200 give a half-height
                // of 2, so the ticks span (10,22)-(10,18) and (60,22)-(60,18) around a line from
                // (10,20) to (60,20).
                LineGeometry startVertivalLine = new LineGeometry(StartPoint + (yVector * ScalingFactor / 100), StartPoint - (yVector * ScalingFactor / 100));
                LineGeometry endVertivalLine = new LineGeometry(StartPoint + (xVector * Length) + (yVector * ScalingFactor / 100), StartPoint + (xVector * Length) - (yVector * ScalingFactor / 100));

                GeometryCollection collection = new GeometryCollection();
                collection.Add(centerLine);
                collection.Add(startVertivalLine);
                collection.Add(endVertivalLine);

                // Grouping the three lines lets the base Shape stroke them together as one
                // geometry.
                return new GeometryGroup
                {
                    Children = collection
                };
            }
        }
    }

    public class RotateConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects values[0] to be a Vector and values[1] a Point; other types or fewer than two
        /// entries make the casts or indexing throw.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                Vector vector = (Vector)values[0];
                Point point = (Point)values[1];
                // AngleBetween gives a signed angle in degrees; a vector of (0,1) against the
                // x-axis has magnitude 90, and the rotation pivots at the supplied point rather
                // than the origin.
                double angle = Vector.AngleBetween(vector, new Vector(1, 0));

                RotateTransform rotateTransform = new RotateTransform(angle, point.X, point.Y);
                TransformGroup t = new TransformGroup();
                t.Children.Add(rotateTransform);

                return t;
            }


            // A null values array falls through and is returned as null.
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // No reverse conversion is computed; two null entries are returned.
            return new object[2];
        }
    }
}
