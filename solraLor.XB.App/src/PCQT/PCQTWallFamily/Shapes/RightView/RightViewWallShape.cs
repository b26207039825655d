using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section of the precast wall: WallWidth wide from the origin, from BottomOffset up TotalHeight.
    /// </summary>
    public class RightViewWallShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                gg.Children.Add(Rectangle(leftOffset, Y(BottomOffset), WallWidth, TotalHeight));
                return gg;
            }
        }
    }
}
