/*
 * Draws the elevation's storey level as one horizontal line at Y(LevelHeight).
 */
using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.FrontView
{
    /// <summary>
    /// Elevation: the storey level line at LevelHeight.
    /// </summary>
    public class FrontViewTopLineShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                // Spans from x 0 over both margins, both side segments and the wall: 1000 + 200 +
                // 3000 + 200 = 4400 with defaults.
                gg.Children.Add(Line(0, Y(LevelHeight), 2 * leftOffset + LeftSideLength + WallLength + RightSideLength, Y(LevelHeight)));
                return gg;
            }
        }
    }
}
