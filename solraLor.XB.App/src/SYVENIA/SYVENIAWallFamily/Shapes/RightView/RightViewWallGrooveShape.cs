using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes.RightView
{
    /// <summary>
    /// 右视图：墙端面上的抗剪槽（所在面法向沿X），外宽沿墙厚、外高沿高度，中心在槽口定位点
    /// </summary>
    public class RightViewWallGrooveShape : RightViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            // Only grooves on faces whose normal is within about 8° of X appear here. Grooves
            // without a Location or face normal are skipped.
            foreach (var groove in SyveniaWall.AntiShearGrooves.Where(a => a.Location != null && a.HostfaceNormal != null && Math.Abs(a.HostfaceNormal.X) > 0.99))
            {
                var center = ToView(groove.Location);
                // The rectangle is centred on the projected location point.
                gg.Children.Add(new RectangleGeometry(new Rect(
                    new Point(center.X - groove.ExternalWidth / 2.0, center.Y - groove.ExternalHeight / 2.0),
                    new Size(groove.ExternalWidth, groove.ExternalHeight))));
            }
            return gg;
        }
    }
}
