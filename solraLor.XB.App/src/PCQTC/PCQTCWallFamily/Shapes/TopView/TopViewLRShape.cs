/*
 * Draws, in plan, the two cast-in-place strips beside the precast panel, each WallWidth deep, at
 * the same Y as the panel drawn by TopViewWallShape so all three line up.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.TopView
{
    public class TopViewLRShape : TopViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            GeometryGroup gg = new GeometryGroup();
            Point start = new Point(leftOffset, topOffset);

            // Mirrors the panel's shift in TopViewWallShape: type 1 moves Y by the full overhang,
            // type 3 by half of it, and type 2 keeps topOffset. A beam no wider than the wall
            // leaves the panel, and so these strips, at topOffset.
            if (BeamWidth > WallWidth)
            {
                switch (BeamLocaltionType)
                {
                    case 1:
                        start = new Point(start.X, start.Y + Math.Abs(BeamWidth - WallWidth));
                        break;
                    case 2:
                        
                        break;
                    case 3:
                        start = new Point(start.X, start.Y + Math.Abs(BeamWidth - WallWidth) / 2d);
                        break;
                }
            }
            if (LeftSideLength > 0)
            {
                var left = new RectangleGeometry();
                left.Rect = new Rect(start, new Size(LeftSideLength, WallWidth));
                gg.Children.Add(left);
            }
            // The right strip starts after the left strip and the panel, at leftOffset +
            // LeftSideLength + WallLength.
            if (RightSideLength > 0)
            {
                var right = new RectangleGeometry();
                right.Rect = new Rect(new Point(start.X + WallLength + LeftSideLength, start.Y), new Size(RightSideLength, WallWidth));
                gg.Children.Add(right);
            }
            return gg;
        }
    }
}
