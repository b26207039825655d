/*
 * Draws a horizontal row of circles for the Y-direction bar cross-sections, as a WPF shape whose
 * outline is rebuilt from its properties. DefiningGeometry reads the inherited slab length, left
 * offset and cover thickness together with the bar sizes and spacings declared here. It fixes one
 * shared row height, then adds evenly spaced circles and, when there is at least one, two more
 * placed from the slab's far side.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorModeling.Shapes
{
    public class FrontViewYRebarShape : ModelingShape
    {
        /// <summary>
        /// Defaults to 0. Like every property below, it is registered with AffectsMeasure and
        /// AffectsRender, so WPF measures and redraws the shape again whenever the value changes.
        /// </summary>
        public static readonly DependencyProperty SteelBarExtendMode_XProperty =
            DependencyProperty.Register("SteelBarExtendMode_X", typeof(int),
            typeof(FrontViewYRebarShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int SteelBarExtendMode_X
        {
            get { return (int)GetValue(SteelBarExtendMode_XProperty); }
            set { SetValue(SteelBarExtendMode_XProperty, value); }
        }

        /// <summary>
        /// Only the value 1 changes the drawing: the row then sits directly on the cover. Any other
        /// value leaves one Diameter_X of room between the cover and the row.
        /// </summary>
        public static readonly DependencyProperty ForceDirectionProperty =
            DependencyProperty.Register("ForceDirection", typeof(int),
            typeof(FrontViewYRebarShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int ForceDirection
        {
            get { return (int)GetValue(ForceDirectionProperty); }
            set { SetValue(ForceDirectionProperty, value); }
        }

        /// <summary>
        /// No circle here uses this value; it only deepens the row when ForceDirection is not 1.
        /// </summary>
        public static readonly DependencyProperty Diameter_XProperty =
           DependencyProperty.Register("Diameter_X", typeof(int),
           typeof(FrontViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Diameter_X
        {
            get { return (int)GetValue(Diameter_XProperty); }
            set { SetValue(Diameter_XProperty, value); }
        }

        public static readonly DependencyProperty Diameter_YProperty =
           DependencyProperty.Register("Diameter_Y", typeof(int),
           typeof(FrontViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Diameter_Y
        {
            get { return (int)GetValue(Diameter_YProperty); }
            set { SetValue(Diameter_YProperty, value); }
        }

        public static readonly DependencyProperty Spacing_YProperty =
           DependencyProperty.Register("Spacing_Y", typeof(int),
           typeof(FrontViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Spacing_Y
        {
            get { return (int)GetValue(Spacing_YProperty); }
            set { SetValue(Spacing_YProperty, value); }
        }

        /// <summary>
        /// Clear distance kept at both slab ends: it is subtracted twice from SlabLength for the
        /// count, then once at each end for the first and last bar.
        /// </summary>
        public static readonly DependencyProperty FirstSideSpacing_YProperty =
           DependencyProperty.Register("FirstSideSpacing_Y", typeof(int),
           typeof(FrontViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int FirstSideSpacing_Y
        {
            get { return (int)GetValue(FirstSideSpacing_YProperty); }
            set { SetValue(FirstSideSpacing_YProperty, value); }
        }

        public static readonly DependencyProperty RightExtendLengthProperty =
           DependencyProperty.Register("RightExtendLength", typeof(int),
           typeof(FrontViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int RightExtendLength
        {
            get { return (int)GetValue(RightExtendLengthProperty); }
            set { SetValue(RightExtendLengthProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup geometryGroup = new GeometryGroup();

                // With ProtectiveLayerThickness 20, Diameter_X 10 and Diameter_Y 8, y is 20 + 10 +
                // 4 = 34 by default and 24 when ForceDirection is 1, with y growing downward.
                // RightViewXRebarShape swaps the roles, so in each case one layer sits on the
                // cover and the other sits one bar lower.
                double locationY = ProtectiveLayerThickness + Diameter_X + Diameter_Y / 2.0;
                if (ForceDirection == 1)
                {
                    locationY = ProtectiveLayerThickness + Diameter_Y / 2.0;
                }

                // With SlabLength 1000, FirstSideSpacing_Y 50 and Spacing_Y 200: 900 / 200 = 4.5,
                // which truncates to 4. A usable length below one spacing, or a negative one,
                // gives 0 or less, and then nothing is drawn.
                int NumForY = (int)System.Math.Truncate((double)(SlabLength - 2 * FirstSideSpacing_Y) / Spacing_Y);
                for (int i = 0; i < NumForY; i++)
                {
                    // With the numbers above, the centers fall at 54, 254, 454 and 654 past
                    // LeftExtendLength.
                    double locationX = LeftExtendLength + FirstSideSpacing_Y + Diameter_Y / 2.0 + i * Spacing_Y;

                    var centerPointY = new Point(locationX, locationY);
                    var rebarEllipseY = new EllipseGeometry();
                    rebarEllipseY.Center = centerPointY;
                    rebarEllipseY.RadiusX = Diameter_Y / 2.0;
                    rebarEllipseY.RadiusY = Diameter_Y / 2.0;

                    geometryGroup.Children.Add(rebarEllipseY);
                }

                // Added only after a non-empty loop. Here it lands at (1000 - 8 + 3 * 200) / 2 =
                // 796, between the last loop bar at 654 and the end bar.
                if (NumForY > 0)
                {
                    double locationX = LeftExtendLength + (SlabLength - Diameter_Y + (NumForY - 1) * Spacing_Y) / 2.0;
                    var centerPointY = new Point(locationX, locationY);
                    var rebarEllipseY = new EllipseGeometry();
                    rebarEllipseY.Center = centerPointY;
                    rebarEllipseY.RadiusX = Diameter_Y / 2.0;
                    rebarEllipseY.RadiusY = Diameter_Y / 2.0;

                    geometryGroup.Children.Add(rebarEllipseY);
                }


                if (NumForY > 0)
                {
                    // 1000 - 8 - 50 = 942, measured back from the right edge. With a positive
                    // count, the row holds NumForY + 2 circles.
                    double locationX = LeftExtendLength + SlabLength - Diameter_Y - FirstSideSpacing_Y;
                    var centerPointY = new Point(locationX, locationY);
                    var rebarEllipseY = new EllipseGeometry();
                    rebarEllipseY.Center = centerPointY;
                    rebarEllipseY.RadiusX = Diameter_Y / 2.0;
                    rebarEllipseY.RadiusY = Diameter_Y / 2.0;

                    geometryGroup.Children.Add(rebarEllipseY);
                }


                return geometryGroup;
            }
        }
    }
}
