using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.TopView
{
    /// <summary>
    /// Top view of the wall between its side segments, with the beam above it; the wall lies WallShift() below the beam's outer edge.
    /// </summary>
    public class TopViewWallShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                double left = leftOffset + LeftSideLength;
                gg.Children.Add(Rectangle(left, topOffset, WallLength, BeamWidth));
                gg.Children.Add(Rectangle(left, topOffset + WallShift(), WallLength, WallWidth));
                return gg;
            }
        }
    }
}
