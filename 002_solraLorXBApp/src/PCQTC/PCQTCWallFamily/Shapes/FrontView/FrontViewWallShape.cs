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
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel",
                typeof(PCQTCWallViewModel),
                typeof(FrontViewWallShape),
                new FrameworkPropertyMetadata(new PCQTCWallViewModel(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                      | FrameworkPropertyMetadataOptions.AffectsRender));

        public PCQTCWallViewModel ViewModel
        {
            get => (PCQTCWallViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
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
            gg.Children.Add(new RectangleGeometry(new Rect(Settings.LeftSideLength, Settings.BottomOffset, Settings.WallLength, Settings.TotalHeight)));
            // 窗洞口：窗顶在梁底以下WindowDistanceToBeamBottom处
            var windowBottom = BeamBottom - Settings.WindowDistanceToBeamBottom - Settings.WindowHeight;
            gg.Children.Add(new RectangleGeometry(new Rect(Settings.LeftSideLength + Settings.WindowDistanceToLeft, windowBottom, Settings.WindowWidth, Settings.WindowHeight)));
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
