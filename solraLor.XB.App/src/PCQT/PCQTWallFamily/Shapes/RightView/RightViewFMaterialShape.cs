using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section of the flexible material groove in the wall's end: 50 wide in the middle of the wall, from BottomOffset to the beam bottom.
    /// </summary>
    public class RightViewFMaterialShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                double height = LevelHeight - BeamHeight - BottomOffset + BeamOverLevelHeight;
                gg.Children.Add(Rectangle(leftOffset + (WallWidth - 50) / 2, Y(BottomOffset), 50, height));
                return gg;
            }
        }
    }
}
