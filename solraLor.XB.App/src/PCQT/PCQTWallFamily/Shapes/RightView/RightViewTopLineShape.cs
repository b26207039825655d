/*
 * Draws the section's storey level line, the same length as the floor line.
 */
using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section: the storey level line at LevelHeight.
    /// </summary>
    public class RightViewTopLineShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                // Lies at y = topOffset + LevelHeight, 200 + 2850 = 3050 with defaults.
                gg.Children.Add(Line(0, Y(LevelHeight), 2 * leftOffset + System.Math.Max(BeamWidth, WallWidth), Y(LevelHeight)));
                return gg;
            }
        }
    }
}
