/*
 * Gives the wall dialog's preview shapes a shared base: each subclass overrides DefiningGeometry
 * and builds its outline from the same millimetre dependency properties through the Y, WallShift,
 * Line and Rectangle helpers. Every property is registered with AffectsMeasure and AffectsRender,
 * so a new bound value re-measures and redraws the shape. X positions count from leftOffset and
 * elevations from topOffset; a subclass may reset both in its constructor, as the top view does,
 * before any geometry is built.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes
{
    /// <summary>
    /// Base WPF shape for the wall dialog's previews; each view's shapes read the same wall sizes
    /// (mm), bound to the view model, and draw their own part from them with y up (AutoFitCanvas
    /// flips it), from the origin PointStrConverter places the dimensions by: the wall's left end
    /// (the section's wall face) at leftOffset, the floor at topOffset.
    /// </summary>
    public abstract class PCQTWallShape : Shape
    {
        /// <summary>
        /// Preview x of the wall's left end; a protected instance field, so a subclass constructor
        /// can change it. The front and section views also use it as the margin on each side of
        /// their level lines.
        /// </summary>
        protected double leftOffset = 500;
        /// <summary>
        /// Preview y of level 0; Y adds each elevation to it, so the default storey level lands at
        /// 200 + 2850 = 3050.
        /// </summary>
        protected double topOffset = 200;

        /// <summary>
        /// The property type is taken from the default value's runtime type, so each default must
        /// be written in the property's CLR type: 3000d registers a double, while a plain 3000
        /// would register Int32 and the (double) cast in the getter would throw.
        /// </summary>
        private static DependencyProperty Register(string name, object defaultValue) =>
            DependencyProperty.Register(name, defaultValue.GetType(), typeof(PCQTWallShape),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure
                                                            | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 梁定位：1外侧对齐，2内侧对齐，3中心对齐
        /// </summary>
        public static readonly DependencyProperty BeamLocaltionTypeProperty = Register(nameof(BeamLocaltionType), 3);

        /// <summary>
        /// Stored as an int, default 3; WallShift acts only on 1 and 3, so 2 and any other value
        /// give no shift.
        /// </summary>
        public int BeamLocaltionType
        {
            get => (int)GetValue(BeamLocaltionTypeProperty);
            set => SetValue(BeamLocaltionTypeProperty, value);
        }

        /// <summary>
        /// 墙长
        /// </summary>
        public static readonly DependencyProperty WallLengthProperty = Register(nameof(WallLength), 3000d);

        public double WallLength
        {
            get => (double)GetValue(WallLengthProperty);
            set => SetValue(WallLengthProperty, value);
        }

        /// <summary>
        /// 墙厚
        /// </summary>
        public static readonly DependencyProperty WallWidthProperty = Register(nameof(WallWidth), 200d);

        /// <summary>
        /// Compared with BeamWidth in WallShift; only a beam wider than this shifts the wall.
        /// </summary>
        public double WallWidth
        {
            get => (double)GetValue(WallWidthProperty);
            set => SetValue(WallWidthProperty, value);
        }

        /// <summary>
        /// 墙总高
        /// </summary>
        public static readonly DependencyProperty TotalHeightProperty = Register(nameof(TotalHeight), 2700d);

        public double TotalHeight
        {
            get => (double)GetValue(TotalHeightProperty);
            set => SetValue(TotalHeightProperty, value);
        }

        /// <summary>
        /// 层高
        /// </summary>
        public static readonly DependencyProperty LevelHeightProperty = Register(nameof(LevelHeight), 2850d);

        /// <summary>
        /// Storey level above the floor; the level lines, beam top and connection bars are placed
        /// from it.
        /// </summary>
        public double LevelHeight
        {
            get => (double)GetValue(LevelHeightProperty);
            set => SetValue(LevelHeightProperty, value);
        }

        /// <summary>
        /// 底部偏移
        /// </summary>
        public static readonly DependencyProperty BottomOffsetProperty = Register(nameof(BottomOffset), 20d);

        public double BottomOffset
        {
            get => (double)GetValue(BottomOffsetProperty);
            set => SetValue(BottomOffsetProperty, value);
        }

        /// <summary>
        /// 梁宽
        /// </summary>
        public static readonly DependencyProperty BeamWidthProperty = Register(nameof(BeamWidth), 200d);

        public double BeamWidth
        {
            get => (double)GetValue(BeamWidthProperty);
            set => SetValue(BeamWidthProperty, value);
        }

        /// <summary>
        /// 梁高
        /// </summary>
        public static readonly DependencyProperty BeamHeightProperty = Register(nameof(BeamHeight), 600d);

        public double BeamHeight
        {
            get => (double)GetValue(BeamHeightProperty);
            set => SetValue(BeamHeightProperty, value);
        }

        /// <summary>
        /// 梁顶高出层高
        /// </summary>
        public static readonly DependencyProperty BeamOverLevelHeightProperty = Register(nameof(BeamOverLevelHeight), 0d);

        /// <summary>
        /// Signed rise of the beam top over LevelHeight; a negative value lowers the beam.
        /// </summary>
        public double BeamOverLevelHeight
        {
            get => (double)GetValue(BeamOverLevelHeightProperty);
            set => SetValue(BeamOverLevelHeightProperty, value);
        }

        /// <summary>
        /// 抗剪槽距梁底
        /// </summary>
        public static readonly DependencyProperty BeamGrooveDistanceToBeamBottomProperty = Register(nameof(BeamGrooveDistanceToBeamBottom), 190d);

        /// <summary>
        /// Measured up from the beam bottom, which the groove view takes as LevelHeight +
        /// BeamOverLevelHeight - BeamHeight.
        /// </summary>
        public double BeamGrooveDistanceToBeamBottom
        {
            get => (double)GetValue(BeamGrooveDistanceToBeamBottomProperty);
            set => SetValue(BeamGrooveDistanceToBeamBottomProperty, value);
        }

        /// <summary>
        /// 左侧现浇长度
        /// </summary>
        public static readonly DependencyProperty LeftSideLengthProperty = Register(nameof(LeftSideLength), 200d);

        public double LeftSideLength
        {
            get => (double)GetValue(LeftSideLengthProperty);
            set => SetValue(LeftSideLengthProperty, value);
        }

        /// <summary>
        /// 右侧现浇长度
        /// </summary>
        public static readonly DependencyProperty RightSideLengthProperty = Register(nameof(RightSideLength), 200d);

        public double RightSideLength
        {
            get => (double)GetValue(RightSideLengthProperty);
            set => SetValue(RightSideLengthProperty, value);
        }

        /// <summary>
        /// 左支距
        /// </summary>
        public static readonly DependencyProperty LeftDistanceProperty = Register(nameof(LeftDistance), 300d);

        public double LeftDistance
        {
            get => (double)GetValue(LeftDistanceProperty);
            set => SetValue(LeftDistanceProperty, value);
        }

        /// <summary>
        /// 右支距
        /// </summary>
        public static readonly DependencyProperty RightDistanceProperty = Register(nameof(RightDistance), 300d);

        public double RightDistance
        {
            get => (double)GetValue(RightDistanceProperty);
            set => SetValue(RightDistanceProperty, value);
        }

        /// <summary>
        /// 标高（mm，楼面为0）在预览中的Y值：楼面在topOffset处，向上为正
        /// </summary>
        protected double Y(double elevation) => topOffset + elevation;

        /// <summary>
        /// 梁宽于墙时墙相对梁外侧的偏移：外侧对齐偏移全部宽差，中心对齐偏移一半，内侧对齐不偏移
        /// </summary>
        protected double WallShift()
        {
            // A beam no wider than the wall never shifts it, whatever the location type.
            if (BeamWidth <= WallWidth) return 0;
            // Example with beam 300 and wall 200: type 1 returns the whole difference of 100, type
            // 3 half of it, 50.
            switch (BeamLocaltionType)
            {
                case 1:
                    return BeamWidth - WallWidth;
                case 3:
                    return (BeamWidth - WallWidth) / 2d;
                // Type 2 and any unknown code keep the beam's and the wall's edges aligned at
                // leftOffset.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Coordinates pass through unchanged; callers apply leftOffset and Y themselves.
        /// </summary>
        protected static Geometry Line(double x1, double y1, double x2, double y2) => new LineGeometry(new Point(x1, y1), new Point(x2, y2));

        /// <summary>
        /// WPF's Rect throws on a negative width or height, which is why the groove view adds its
        /// rectangle only when its height is positive.
        /// </summary>
        protected static Geometry Rectangle(double x, double y, double width, double height) => new RectangleGeometry(new Rect(x, y, width, height));
    }
}
