/*
 * Draws the beam cross-section in the side view from BeamLeft and BeamBottom, so its top sits at
 * LevelHeight + BeamOverLevelHeight.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.RightView
{
    /// <summary>
    /// 侧面：梁截面
    /// </summary>
    public class RightViewBeamShape : RightViewWallShape
    {
        protected override Geometry DefiningGeometry =>
            new RectangleGeometry(new Rect(BeamLeft, BeamBottom, Settings.BeamWidth, Settings.BeamHeight));
    }
}
