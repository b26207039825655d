/*
 * Draws the floor level line at Y=0 from X=0, spanning the wall Length plus twice XOffset.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 正视图：楼层标高线，两端各伸出墙外XOffset
    /// </summary>
    public class FrontViewBottomLineShape : FrontViewWallShape
    {
        protected override Geometry DefiningGeometry =>
            new LineGeometry(new Point(0, 0), new Point(SyveniaWall.Length + 2 * XOffset, 0));
    }
}
