using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section of the beam: BeamWidth × BeamHeight, its top at LevelHeight + BeamOverLevelHeight, WallShift() out from the wall.
    /// </summary>
    public class RightViewBeamShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                gg.Children.Add(Rectangle(leftOffset - WallShift(), Y(LevelHeight + BeamOverLevelHeight - BeamHeight), BeamWidth, BeamHeight));
                return gg;
            }
        }
    }
}
