using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.FrontView
{
    /// <summary>
    /// Elevation of the precast wall: WallLength wide from the origin, from BottomOffset up TotalHeight.
    /// </summary>
    public class FrontViewWallShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                gg.Children.Add(Rectangle(leftOffset, Y(BottomOffset), WallLength, TotalHeight));
                return gg;
            }
        }
    }
}
