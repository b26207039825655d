using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section of the beam: BeamWidth × BeamHeight, its top at LevelHeight + BeamOverLevelHeight.
    /// </summary>
    public class RightViewBeamShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                gg.Children.Add(Rectangle(leftOffset, Y(LevelHeight + BeamOverLevelHeight), BeamWidth, BeamHeight));
                return gg;
            }
        }
    }
}
