using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.FrontView
{
    /// <summary>
    /// Elevation of the beam over the wall and both side segments: BeamHeight down from LevelHeight + BeamOverLevelHeight.
    /// </summary>
    public class FrontViewBeamShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                double top = LevelHeight + BeamOverLevelHeight;
                gg.Children.Add(Rectangle(leftOffset - LeftSideLength, Y(top - BeamHeight), LeftSideLength + WallLength + RightSideLength, BeamHeight));
                return gg;
            }
        }
    }
}
