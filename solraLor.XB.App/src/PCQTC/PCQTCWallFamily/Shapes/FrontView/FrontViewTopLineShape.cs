/*
 * Draws the elevation's storey level line at y = LevelHeight.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 立面：上层楼面标高线（层高处），通长
    /// </summary>
    public class FrontViewTopLineShape : FrontViewWallShape
    {
        /// <summary>
        /// Same span as the floor line: from x 0 over both side segments and the wall.
        /// </summary>
        protected override Geometry DefiningGeometry =>
            new LineGeometry(new Point(0, Settings.LevelHeight), new Point(Settings.LeftSideLength + Settings.WallLength + Settings.RightSideLength, Settings.LevelHeight));
    }
}
