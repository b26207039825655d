/*
 * Draws the upper floor level line at Y=LevelHeight from X=0, spanning the wall Length plus twice
 * XOffset, the same width as the bottom line.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 正视图：上层楼层标高线（层高处），两端各伸出墙外XOffset
    /// </summary>
    public class FrontViewTopLineShape : FrontViewWallShape
    {
        protected override Geometry DefiningGeometry =>
            new LineGeometry(new Point(0, SyveniaWall.LevelHeight), new Point(SyveniaWall.Length + 2 * XOffset, SyveniaWall.LevelHeight));
    }
}
