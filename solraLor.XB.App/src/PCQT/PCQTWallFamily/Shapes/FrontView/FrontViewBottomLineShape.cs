using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.FrontView
{
    /// <summary>
    /// Elevation: the floor line (level 0) under the wall and both side segments.
    /// </summary>
    public class FrontViewBottomLineShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                gg.Children.Add(Line(0, Y(0), 2 * leftOffset + LeftSideLength + WallLength + RightSideLength, Y(0)));
                return gg;
            }
        }
    }
}
