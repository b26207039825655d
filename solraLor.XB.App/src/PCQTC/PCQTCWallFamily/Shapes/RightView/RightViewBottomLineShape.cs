/*
 * Draws the current floor level as a horizontal line at y 0. It starts at whichever lies further
 * left, the wall face at x 0 or the beam, and spans LineLength.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.RightView
{
    /// <summary>
    /// 侧面：本层楼面标高线
    /// </summary>
    public class RightViewBottomLineShape : RightViewWallShape
    {
        protected override Geometry DefiningGeometry =>
            new LineGeometry(new Point(Math.Min(0, BeamLeft), 0), new Point(Math.Min(0, BeamLeft) + LineLength, 0));
    }
}
