/*
 * Builds the elevation outline of a precast wall panel in millimetres, with its two cast-in-place
 * side strips and a window hole. The ViewModel dependency property holds the parameters and
 * coerces null to a new default view model. Whenever the property changes, Follow subscribes to
 * the new view model and its Settings, so later edits invalidate measure and render; the side and
 * plan shapes share Follow. DefiningGeometry rebuilds the whole group on every query from current
 * Settings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 立面：预制墙板及两侧现浇段，窗洞口镂空（mm，X沿墙长、Y向上，原点为左侧现浇段左下角的楼面标高处）
    /// </summary>
    public class FrontViewWallShape : Shape
    {
        /// <summary>
        /// 窗口的视图模型；窗口设置数据上下文前绑定为空，取默认的
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel",
                typeof(PCQTCWallViewModel),
                typeof(FrontViewWallShape),
                new FrameworkPropertyMetadata(new PCQTCWallViewModel(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                      | FrameworkPropertyMetadataOptions.AffectsRender,
                    (d, e) => Follow((Shape)d, e.NewValue), (d, value) => value ?? new PCQTCWallViewModel()));

        public PCQTCWallViewModel ViewModel
        {
            get => (PCQTCWallViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// 视图模型的距离或参数改动时重绘图形（立面、侧面、平面的图形共用）
        /// </summary>
        internal static void Follow(Shape shape, object viewModel)
        {
            // Anything other than a PCQTCWallViewModel, such as null, subscribes nothing. One
            // handler serves both sources. InvalidateMeasure is needed because the geometry's
            // bounds drive the shape's size, and InvalidateVisual redraws with the new values.
            if (viewModel is PCQTCWallViewModel model)
            {
                PropertyChangedEventHandler redraw = (s, e) => { shape.InvalidateMeasure(); shape.InvalidateVisual(); };
                model.PropertyChanged += redraw;
                model.Settings.PropertyChanged += redraw;
            }
        }

        protected PCQTCWallModel Settings => ViewModel.Settings;

        /// <summary>
        /// 梁底标高
        /// </summary>
        protected int BeamBottom => Settings.LevelHeight - Settings.BeamHeight + Settings.BeamOverLevelHeight;

        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            gg.FillRule = FillRule.EvenOdd;
            // The panel spans x from LeftSideLength to LeftSideLength + WallLength, and y from
            // BottomOffset up by TotalHeight. With FillRule.EvenOdd, the window rectangle added
            // next lies inside this one and so is drawn as a hole.
            gg.Children.Add(new RectangleGeometry(new Rect(Settings.LeftSideLength, Settings.BottomOffset, Settings.WallLength, Settings.TotalHeight)));
            // 窗洞口：窗顶在梁底以下WindowDistanceToBeamBottom处
            var windowBottom = BeamBottom - Settings.WindowDistanceToBeamBottom - Settings.WindowHeight;
            // Example: BeamBottom 2400, WindowDistanceToBeamBottom 200 and WindowHeight 1500 put
            // the window from y 700 to 2200. It starts WindowDistanceToLeft from the panel's left
            // edge.
            gg.Children.Add(new RectangleGeometry(new Rect(Settings.LeftSideLength + Settings.WindowDistanceToLeft, windowBottom, Settings.WindowWidth, Settings.WindowHeight)));
            // Side strips of zero length are skipped. The strips abut the panel without
            // overlapping it, so the even-odd rule leaves them filled.
            if (Settings.LeftSideLength > 0)
            {
                gg.Children.Add(new RectangleGeometry(new Rect(0, Settings.BottomOffset, Settings.LeftSideLength, Settings.TotalHeight)));
            }
            if (Settings.RightSideLength > 0)
            {
                gg.Children.Add(new RectangleGeometry(new Rect(Settings.LeftSideLength + Settings.WallLength, Settings.BottomOffset, Settings.RightSideLength, Settings.TotalHeight)));
            }
            return gg;
        }
    }
}
