/*
 * Builds the side-view outline of one Y-direction bar for a WPF shape. The dependency properties
 * hold the bar settings, and each is flagged so that a change triggers a new measure and render
 * pass. DefiningGeometry reads these properties on every call, together with SlabWidth,
 * TopExtendLength and ProtectiveLayerThickness inherited from ModelingShape. It works out a bar
 * length, a start point and which hooks to draw, then passes them to
 * GeometryShapeUtils.DrawingRebar, which fills a new GeometryGroup each time.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorModeling.Shapes
{
    /// <summary>
    /// Side view of one long Y bar, whose length and start point depend on the extend mode, with
    /// optional hooks at the ends that extend.
    /// </summary>
    public class RightViewYRebarShape : ModelingShape
    {
        /// <summary>
        /// Defaults to 0, the mode that extends both ends. The AffectsMeasure and AffectsRender
        /// flags make WPF re-measure and redraw when the mode changes, so DefiningGeometry is read
        /// again.
        /// </summary>
        public static readonly DependencyProperty SteelBarExtendMode_YProperty =
            DependencyProperty.Register("SteelBarExtendMode_Y", typeof(int),
            typeof(RightViewYRebarShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int SteelBarExtendMode_Y
        {
            get { return (int)GetValue(SteelBarExtendMode_YProperty); }
            set { SetValue(SteelBarExtendMode_YProperty, value); }
        }

        /// <summary>
        /// With the default of 0, the bar is lifted by Diameter_X; any other value leaves it at the
        /// cover depth.
        /// </summary>
        public static readonly DependencyProperty ForceDirectionProperty =
            DependencyProperty.Register("ForceDirection", typeof(int),
            typeof(RightViewYRebarShape),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

        public int ForceDirection
        {
            get { return (int)GetValue(ForceDirectionProperty); }
            set { SetValue(ForceDirectionProperty, value); }
        }

        /// <summary>
        /// Read here only as the vertical lift applied when ForceDirection is 0.
        /// </summary>
        public static readonly DependencyProperty Diameter_XProperty =
           DependencyProperty.Register("Diameter_X", typeof(int),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Diameter_X
        {
            get { return (int)GetValue(Diameter_XProperty); }
            set { SetValue(Diameter_XProperty, value); }
        }

        /// <summary>
        /// Passed to DrawingRebar as the bar thickness, and also sets the hook length.
        /// </summary>
        public static readonly DependencyProperty Diameter_YProperty =
           DependencyProperty.Register("Diameter_Y", typeof(int),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Diameter_Y
        {
            get { return (int)GetValue(Diameter_YProperty); }
            set { SetValue(Diameter_YProperty, value); }
        }

        public static readonly DependencyProperty Spacing_XProperty =
           DependencyProperty.Register("Spacing_X", typeof(int),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int Spacing_X
        {
            get { return (int)GetValue(Spacing_XProperty); }
            set { SetValue(Spacing_XProperty, value); }
        }

        public static readonly DependencyProperty FirstSideSpacing_XProperty =
           DependencyProperty.Register("FirstSideSpacing_X", typeof(int),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int FirstSideSpacing_X
        {
            get { return (int)GetValue(FirstSideSpacing_XProperty); }
            set { SetValue(FirstSideSpacing_XProperty, value); }
        }

        /// <summary>
        /// Added to the bar length only in modes 0 and 1. TopExtendLength is inherited rather than
        /// declared here.
        /// </summary>
        public static readonly DependencyProperty BottomExtendLengthProperty =
           DependencyProperty.Register("BottomExtendLength", typeof(int),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public int BottomExtendLength
        {
            get { return (int)GetValue(BottomExtendLengthProperty); }
            set { SetValue(BottomExtendLengthProperty, value); }
        }

        /// <summary>
        /// Has an effect only in modes 0 and 2; in the other modes no top hook is drawn, even when
        /// this is true.
        /// </summary>
        public static readonly DependencyProperty TopBendHookProperty =
           DependencyProperty.Register("TopBendHook", typeof(bool),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public bool TopBendHook
        {
            get { return (bool)GetValue(TopBendHookProperty); }
            set { SetValue(TopBendHookProperty, value); }
        }

        /// <summary>
        /// Has an effect only in modes 0 and 1.
        /// </summary>
        public static readonly DependencyProperty BottomBendHookProperty =
           DependencyProperty.Register("BottomBendHook", typeof(bool),
           typeof(RightViewYRebarShape),
           new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure |
           FrameworkPropertyMetadataOptions.AffectsRender));

        public bool BottomBendHook
        {
            get { return (bool)GetValue(BottomBendHookProperty); }
            set { SetValue(BottomBendHookProperty, value); }
        }

        /// <summary>
        /// Recomputed from the current property values on each read, so the drawing always follows
        /// the latest settings.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup geometryGroup = new GeometryGroup();
                // The bar starts as the full slab width, and each mode then adds extensions or
                // takes off cover at either end.
                int SlabYLength = SlabWidth;
                int additionalLocationX = 0;
                // The bar starts one cover thickness down from the top edge.
                int additionalLocationY = ProtectiveLayerThickness;

                //yMode
                if (SteelBarExtendMode_Y == 0)
                {
                    // Mode 0 keeps the start at x 0 and adds both extensions. Example: a slab
                    // width of 1000 with top and bottom extensions of 100 gives a length of 1200.
                    SlabYLength += TopExtendLength;
                    SlabYLength += BottomExtendLength;
                }
                else if (SteelBarExtendMode_Y == 2)
                {
                    // Mode 2 adds the top extension and takes one cover off the bottom end.
                    // Example: 1000 + 100 - 20 = 1080, starting at x 0.
                    SlabYLength += TopExtendLength;
                    SlabYLength -= ProtectiveLayerThickness;
                }
                else if (SteelBarExtendMode_Y == 1)
                {
                    // Mode 1 moves the start right by the cover plus TopExtendLength. Example:
                    // with a cover of 20, 20 + 100 = 120, and the length is 1000 + 100 - 20 =
                    // 1080.
                    additionalLocationX += ProtectiveLayerThickness;
                    additionalLocationX += TopExtendLength;
                    SlabYLength += BottomExtendLength;
                    SlabYLength -= ProtectiveLayerThickness;
                }
                else
                {
                    // Every other mode value, including negative ones and values above 2, falls
                    // through to this branch. The start moves right by the cover plus
                    // TopExtendLength, and cover is taken off both ends. Example: start at x 120,
                    // length 1000 - 40 = 960.
                    additionalLocationX += ProtectiveLayerThickness;
                    additionalLocationX += TopExtendLength;
                    SlabYLength -= 2 * ProtectiveLayerThickness;
                }

                // With ForceDirection 0 this bar lies above the X-bar layer, so it is lifted by
                // Diameter_X.
                if (ForceDirection == 0)
                {
                    // Example: a cover of 20 and Diameter_X of 8 give a start y of 28.
                    additionalLocationY += Diameter_X;
                }

                // 3π/4 radians, which is 135 degrees. It is passed as is to DrawingRebar.
                var angle = 3 * System.Math.PI / 4;

                // The start point combines the x offset chosen by the mode and the y offset built
                // from the cover and the optional lift.
                var location = new Point(additionalLocationX, additionalLocationY);

                // Both hooks start as None, so a hook is drawn only when its flag is set and the
                // mode allows it.
                var topHook = HookLocation.None;
                var bottomHook = HookLocation.None;

                // A top hook is drawn only when the top end actually extends past the slab, which
                // is modes 0 and 2.
                if (TopBendHook && (SteelBarExtendMode_Y == 0 || SteelBarExtendMode_Y == 2))
                {
                    // The top end gets the BottomLeft hook location.
                    topHook = HookLocation.BottomLeft;
                }
                // A bottom hook is drawn only in modes 0 and 1, where the bottom end extends.
                if (BottomBendHook && (SteelBarExtendMode_Y == 0 || SteelBarExtendMode_Y == 1))
                {
                    // The bottom end gets the BottomRight hook location.
                    bottomHook = HookLocation.BottomRight;
                }
                // The hook length is five bar diameters. Example: 5 * 8 = 40.
                GeometryShapeUtils.DrawingRebar(geometryGroup, Diameter_Y, SlabYLength, angle,
                    location, topHook, bottomHook, 5 * Diameter_Y);

                // The group holds whatever DrawingRebar added to it for this read.
                return geometryGroup;
            }
        }

    }
}
