/*
 * Draws the X-direction bar cross-sections as a row of circles across the slab width, the
 * counterpart of FrontViewYRebarShape along the other axis. DefiningGeometry reads the inherited
 * slab width, top offset and cover thickness plus the sizes and spacings declared here. It fixes
 * one row height, then adds evenly spaced circles and, when there is at least one, two more placed
 * from the far side. Every registered property affects measure and render, so WPF redraws the
 * shape on any change.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorModeling.Shapes
{
    public class RightViewXRebarShape : ModelingShape
    {
        public static readonly DependencyProperty SteelBarExtendMode_YProperty =
            DependencyProperty.Register("SteelBarExtendMode_Y", typeof(int),
            typeof(RightViewXRebarShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int SteelBarExtendMode_Y
        {
            get { return (int)GetValue(SteelBarExtendMode_YProperty); }
            set { SetValue(SteelBarExtendMode_YProperty, value); }
        }

        /// <summary>
        /// Only the value 1 changes the drawing: it pushes this row down by one Diameter_Y. Any
        /// other value keeps the row directly on the cover.
        /// </summary>
        public static readonly DependencyProperty ForceDirectionProperty =
            DependencyProperty.Register("ForceDirection", typeof(int),
            typeof(RightViewXRebarShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int ForceDirection
        {
            get { return (int)GetValue(ForceDirectionProperty); }
            set { SetValue(ForceDirectionProperty, value); }
        }

        public static readonly DependencyProperty Diameter_XProperty =
           DependencyProperty.Register("Diameter_X", typeof(int),
           typeof(RightViewXRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Diameter_X
        {
            get { return (int)GetValue(Diameter_XProperty); }
            set { SetValue(Diameter_XProperty, value); }
        }

        /// <summary>
        /// Only used for that downward shift; the circles themselves are sized by Diameter_X.
        /// </summary>
        public static readonly DependencyProperty Diameter_YProperty =
           DependencyProperty.Register("Diameter_Y", typeof(int),
           typeof(RightViewXRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Diameter_Y
        {
            get { return (int)GetValue(Diameter_YProperty); }
            set { SetValue(Diameter_YProperty, value); }
        }

        public static readonly DependencyProperty Spacing_XProperty =
           DependencyProperty.Register("Spacing_X", typeof(int),
           typeof(RightViewXRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Spacing_X
        {
            get { return (int)GetValue(Spacing_XProperty); }
            set { SetValue(Spacing_XProperty, value); }
        }

        /// <summary>
        /// Kept clear at both ends: it is subtracted twice for the count and once each for the
        /// first and last bar.
        /// </summary>
        public static readonly DependencyProperty FirstSideSpacing_XProperty =
           DependencyProperty.Register("FirstSideSpacing_X", typeof(int),
           typeof(RightViewXRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int FirstSideSpacing_X
        {
            get { return (int)GetValue(FirstSideSpacing_XProperty); }
            set { SetValue(FirstSideSpacing_XProperty, value); }
        }

        public static readonly DependencyProperty BottomExtendLengthProperty =
           DependencyProperty.Register("BottomExtendLength", typeof(int),
           typeof(RightViewXRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int BottomExtendLength
        {
            get { return (int)GetValue(BottomExtendLengthProperty); }
            set { SetValue(BottomExtendLengthProperty, value); }
        }



        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup geometryGroup = new GeometryGroup();

                // With ProtectiveLayerThickness 20, Diameter_X 10 and Diameter_Y 8, y is 25, or 20
                // + 5 + 8 = 33 when ForceDirection is 1. Every circle shares this y, which grows
                // downward.
                double locationY = ProtectiveLayerThickness + Diameter_X / 2.0;
                if (ForceDirection == 1)
                {
                    locationY = ProtectiveLayerThickness + Diameter_X / 2.0 + Diameter_Y;
                }

                // With SlabWidth 600, FirstSideSpacing_X 30 and Spacing_X 150: 540 / 150 = 3.6,
                // which truncates to 3. A usable width below one spacing, or a negative one, gives
                // 0 or less and leaves the group empty.
                int NumForX = (int)System.Math.Truncate((double)(SlabWidth - 2 * FirstSideSpacing_X) / Spacing_X);
                for (int i = 0; i < NumForX; i++)
                {
                    // With Diameter_X 10, the centers fall at 35, 185 and 335 past
                    // TopExtendLength, the same offset RightViewShape gives its slab rectangle.
                    double locationX = TopExtendLength + FirstSideSpacing_X + Diameter_X / 2.0 + i * Spacing_X;

                    var centerPointY = new Point(locationX, locationY);
                    var rebarEllipseY = new EllipseGeometry();
                    rebarEllipseY.Center = centerPointY;
                    rebarEllipseY.RadiusX = Diameter_X / 2.0;
                    rebarEllipseY.RadiusY = Diameter_X / 2.0;

                    geometryGroup.Children.Add(rebarEllipseY);
                }

                // Added only after a non-empty loop. Here it lands at (600 - 10 + 2 * 150) / 2 =
                // 445, between the last loop bar at 335 and the end bar.
                if (NumForX > 0)
                {
                    double locationX = TopExtendLength + (SlabWidth - Diameter_X + (NumForX - 1) * Spacing_X) / 2.0;
                    var centerPointY = new Point(locationX, locationY);
                    var rebarEllipseY = new EllipseGeometry();
                    rebarEllipseY.Center = centerPointY;
                    rebarEllipseY.RadiusX = Diameter_X / 2.0;
                    rebarEllipseY.RadiusY = Diameter_X / 2.0;

                    geometryGroup.Children.Add(rebarEllipseY);
                }


                if (NumForX > 0)
                {
                    // 600 - 10 - 30 = 560: placed a full Diameter_X plus FirstSideSpacing_X back
                    // from the far edge. With a positive count, the row holds NumForX + 2 circles.
                    double locationX = TopExtendLength + SlabWidth - Diameter_X - FirstSideSpacing_X;
                    var centerPointY = new Point(locationX, locationY);
                    var rebarEllipseY = new EllipseGeometry();
                    rebarEllipseY.Center = centerPointY;
                    rebarEllipseY.RadiusX = Diameter_X / 2.0;
                    rebarEllipseY.RadiusY = Diameter_X / 2.0;

                    geometryGroup.Children.Add(rebarEllipseY);
                }

                return geometryGroup;
            }
        }

    }
}
