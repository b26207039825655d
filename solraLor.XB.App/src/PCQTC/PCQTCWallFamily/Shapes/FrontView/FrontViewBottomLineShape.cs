/*
 * Draws the elevation's floor line along y 0.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 立面：本层楼面标高线，通长
    /// </summary>
    public class FrontViewBottomLineShape : FrontViewWallShape
    {
        /// <summary>
        /// Runs from x 0 over both side segments and the wall; sides of 200 and a 3000 wall give
        /// 3400.
        /// </summary>
        protected override Geometry DefiningGeometry =>
            new LineGeometry(new Point(0, 0), new Point(Settings.LeftSideLength + Settings.WallLength + Settings.RightSideLength, 0));
    }
}
