using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.RightView
{
    /// <summary>
    /// Section of the shear groove on the beam: 50 in from each face, BeamGrooveDistanceToBeamBottom above the beam bottom, half of the beam height left above that and the wall top.
    /// </summary>
    public class RightViewBeamGrooveShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                double beamBottom = LevelHeight + BeamOverLevelHeight - BeamHeight;
                double height = (BeamHeight - (LevelHeight - BottomOffset - TotalHeight) - BeamGrooveDistanceToBeamBottom) * 0.5;
                if (height > 0)
                {
                    gg.Children.Add(Rectangle(leftOffset - WallShift() + 50, Y(beamBottom + BeamGrooveDistanceToBeamBottom), BeamWidth - 2 * 50, height));
                }
                return gg;
            }
        }
    }
}
