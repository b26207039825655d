/*
 * Draws each grout sleeve that has a Location as a rectangle OuterDiameter wide and Height tall.
 * The rectangle is centred horizontally on the converted location, with its bottom L1 below it;
 * sleeves without a Location are skipped.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：灌浆套筒，外径宽、全长高的矩形，底端在定位点以下L1
    /// </summary>
    public class PutBoxViewWallSleeveShape : PutBoxViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var sleeve in SyveniaWall.Sleeves.Where(a => a.Location != null))
            {
                var location = ToView(sleeve.Location);
                // With OuterDiameter 40 and L1 20, the corner is 20 to the left of and 20 below
                // the location point.
                gg.Children.Add(new RectangleGeometry(new Rect(
                    new Point(location.X - sleeve.OuterDiameter / 2.0, location.Y - sleeve.L1),
                    new Size(sleeve.OuterDiameter, sleeve.Height))));
            }
            return gg;
        }
    }
}
