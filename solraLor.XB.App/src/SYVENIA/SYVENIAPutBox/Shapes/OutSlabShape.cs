/*
 * Draws the outer leaf of a sandwich-insulated wall as one rectangle in the preview, or returns
 * Geometry.Empty so that nothing is drawn when the wall has no OutSlab.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：夹心保温外叶板轮廓（墙未设置夹心保温时不画）
    /// </summary>
    public class OutSlabShape : PutBoxViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var outSlab = SyveniaWall.OutSlab;
            if (outSlab == null)
            {
                return Geometry.Empty;
            }
            // The left edge sits DisToInnerSlabLeft to the left of the wall's left end at XOffset.
            // For example, XOffset 350 and a distance of 20 put the rectangle at x=330.
            return new RectangleGeometry(new Rect(
                new Point(XOffset - outSlab.DisToInnerSlabLeft, outSlab.OutSlabBottomOffset + OffsetY),
                new Size(outSlab.OutSalbLength, outSlab.OutSlabHeight)));
        }
    }
}
