/*
 * Draws the shear groove at the beam end in the side section, centred in the beam's width and
 * starting the groove distance above the beam bottom.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.RightView
{
    /// <summary>
    /// 侧面：梁端抗剪槽，宽为梁宽减两侧各50，高为梁在预制墙内部分减去槽距梁底后的一半，居梁中
    /// </summary>
    public class RightViewBeamGrooveShape : RightViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var width = Settings.BeamWidth - 50 * 2;
            var topOffset = Settings.LevelHeight - Settings.BottomOffset - Settings.TotalHeight;
            // topOffset is the gap from the panel top to the level above. Example: BeamHeight 600,
            // topOffset 200 and groove distance 50 give (600-200-50)*0.5 = 175; Convert.ToInt32
            // rounds halves to even. The Math.Max calls below hold negative sizes, which Rect
            // rejects, at zero.
            var height = Convert.ToInt32((Settings.BeamHeight - topOffset - Settings.BeamGrooveDistanceToBeamBottom) * 0.5);
            var left = BeamLeft + (Settings.BeamWidth - width) / 2.0;
            return new RectangleGeometry(new Rect(left, BeamBottom + Settings.BeamGrooveDistanceToBeamBottom, Math.Max(width, 0), Math.Max(height, 0)));
        }
    }
}
