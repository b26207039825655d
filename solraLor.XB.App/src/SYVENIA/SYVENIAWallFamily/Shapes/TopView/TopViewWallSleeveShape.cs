using System.Linq;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.TopView
{
    /// <summary>
    /// 俯视图：灌浆套筒，外径大小的圆
    /// </summary>
    public class TopViewWallSleeveShape : TopViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var sleeve in SyveniaWall.Sleeves.Where(a => a.Location != null))
            {
                // Each located sleeve becomes an outer-diameter circle; sleeves without a Location
                // are skipped.
                gg.Children.Add(new EllipseGeometry(ToView(sleeve.Location), sleeve.OuterDiameter / 2.0, sleeve.OuterDiameter / 2.0));
            }
            return gg;
        }
    }
}
