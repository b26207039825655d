/*
 * Draws the upper floor level as a horizontal line at y = LevelHeight, with the same start and
 * length as the floor line, so both lines cover the wall and beam together.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.RightView
{
    /// <summary>
    /// 侧面：上层楼面标高线（层高处）
    /// </summary>
    public class RightViewTopLineShape : RightViewWallShape
    {
        protected override Geometry DefiningGeometry =>
            new LineGeometry(new Point(Math.Min(0, BeamLeft), Settings.LevelHeight), new Point(Math.Min(0, BeamLeft) + LineLength, Settings.LevelHeight));
    }
}
