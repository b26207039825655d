/*
 * Draws every electrical box named "86Box" as an 86-unit square with both diagonals. The square is
 * centred on the box's Location X and Z, shifted by XOffset and OffsetY; boxes with other names
 * are ignored.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：86线盒，边长86的方框加两条对角线，中心在线盒定位点
    /// </summary>
    public class ShowBoxShape : PutBoxViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            var boxSize = 86;
            foreach (var box in SyveniaWall.ElectricalBoxs.Where(a => a.Name == "86Box"))
            {
                // p1 is the lower-left corner, 43 to the left of and below the centre. p3 is the
                // opposite corner, so this pair also forms the first diagonal.
                var p1 = new Point(box.Location.X + XOffset - boxSize / 2.0, box.Location.Z + OffsetY - boxSize / 2.0);
                var p3 = p1 + new Vector(boxSize, boxSize);
                gg.Children.Add(new RectangleGeometry(new Rect(p1, p3)));
                gg.Children.Add(new LineGeometry(p1, p3));
                // The second diagonal runs from the lower-right corner to the upper-left corner.
                gg.Children.Add(new LineGeometry(p1 + new Vector(boxSize, 0), p1 + new Vector(0, boxSize)));
            }
            return gg;
        }
    }
}
