/*
 * Draws the section's floor line at Y(0).
 */
using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section: the floor line (level 0).
    /// </summary>
    public class RightViewBottomLineShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                // Length is 2 * leftOffset plus the wider of beam and wall, 1000 + 200 = 1200 by
                // default.
                gg.Children.Add(Line(0, Y(0), 2 * leftOffset + System.Math.Max(BeamWidth, WallWidth), Y(0)));
                return gg;
            }
        }
    }
}
