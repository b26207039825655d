/*
 * Plan-view shapes, with X along the wall length and Y across it: the panel, the cast ends, and
 * the planned bottom bars drawn as bands of bar width.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Shapes.TopView
{
    /// <summary>
    /// 平面：预制墙板（Y取梁底以下截面轮廓的最小Y）
    /// </summary>
    public class TopViewWallShape : BeamBottomRebarShape
    {
        protected double WallSideY
        {
            get
            {
                // Profiles below the beam bottom belong to the wall. The cast-end shape inherits
                // this property, so both shapes share one Y.
                var profiles = Wall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) < BeamBottom).ToList();
                return profiles.Any() ? profiles.Min(a => a.GetEndPoint(0).Y).Feet2Mm() : 0;
            }
        }

        /// <summary>
        /// The rectangle's height is the wall thickness, laid from WallSideY.
        /// </summary>
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(Wall.LeftSideLength, WallSideY, Wall.Length, Wall.Width));
    }

    /// <summary>
    /// 平面：两侧现浇段
    /// </summary>
    public class TopViewLRShape : TopViewWallShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            if (Wall.LeftSideLength > 0)
            {
                gg.Children.Add(new RectangleGeometry(new Rect(0, WallSideY, Wall.LeftSideLength, Wall.Width)));
            }
            if (Wall.RightSideLength > 0)
            {
                gg.Children.Add(new RectangleGeometry(new Rect(Wall.LeftSideLength + Wall.Length, WallSideY, Wall.RightSideLength, Wall.Width)));
            }
            return gg;
        }
    }

    /// <summary>
    /// 平面：按当前设置将放置的底筋，两端各伸出设置的长度
    /// </summary>
    public class TopViewBRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            var settings = Settings;
            double d = settings.BeamBottomRebarDiameter;
            foreach (var y in BarYs())
            {
                // Each bar band runs from LeftSideLength − Left over a length of Left + Length +
                // Right. With LeftSideLength 300, Length 3000 and 200 at each end, it spans X 100
                // to 3700, centred on its Y.
                gg.Children.Add(new RectangleGeometry(new Rect(Wall.LeftSideLength - settings.BeamBottomRebarLeft, y - d / 2,
                    settings.BeamBottomRebarLeft + Wall.Length + settings.BeamBottomRebarRight, d)));
            }
            return gg;
        }
    }
}
