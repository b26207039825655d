using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.RightView
{
    /// <summary>
    /// 右视图：本层与上层的楼层标高线，两端各伸出墙外200
    /// </summary>
    public class RVLevelLineShape : RightViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            // Both lines reach 200 past each face. Width 200 gives -200 to 400. This view has no
            // XOffset.
            gg.Children.Add(new LineGeometry(new Point(-200, 0), new Point(SyveniaWall.Width + 200, 0)));
            gg.Children.Add(new LineGeometry(new Point(-200, SyveniaWall.LevelHeight), new Point(SyveniaWall.Width + 200, SyveniaWall.LevelHeight)));
            return gg;
        }
    }
}
