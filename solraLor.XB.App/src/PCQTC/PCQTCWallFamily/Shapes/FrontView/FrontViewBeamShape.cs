/*
 * Draws the windowed wall's beam in elevation as one rectangle.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 立面：墙顶的梁，梁顶在层高以上BeamOverLevelHeight处
    /// </summary>
    public class FrontViewBeamShape : FrontViewWallShape
    {
        /// <summary>
        /// Spans WallLength from LeftSideLength, BeamHeight tall, from the inherited BeamBottom.
        /// </summary>
        protected override Geometry DefiningGeometry =>
            new RectangleGeometry(new Rect(Settings.LeftSideLength, BeamBottom, Settings.WallLength, Settings.BeamHeight));
    }
}
