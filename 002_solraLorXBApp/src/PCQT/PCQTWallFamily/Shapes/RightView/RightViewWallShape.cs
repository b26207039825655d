using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section of the precast wall: WallWidth wide, from BottomOffset up TotalHeight, WallShift() in from the beam's outer edge.
    /// </summary>
    public class RightViewWallShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                gg.Children.Add(Rectangle(leftOffset + WallShift(), Y(BottomOffset + TotalHeight), WallWidth, TotalHeight));
                return gg;
            }
        }
    }
}
