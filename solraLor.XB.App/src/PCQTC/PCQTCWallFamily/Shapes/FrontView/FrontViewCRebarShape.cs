/*
 * Draws the windowed wall's two vertical connection bars in elevation, or an empty group when
 * IsSetConnectRebar is off.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView
{
    /// <summary>
    /// 立面：竖向连接筋，距墙左端LeftDistance、距右端RightDistance，自层高以下490至层高以上260
    /// </summary>
    public class FrontViewCRebarShape : FrontViewWallShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var gg = new GeometryGroup();
            if (Settings.IsSetConnectRebar)
            {
                // Bars run 490 below to 260 above the storey level, 750 long; LevelHeight 2850
                // gives 2360 to 3110.
                var bottom = Settings.LevelHeight - 490;
                var top = Settings.LevelHeight + 260;
                // x counts from the left side segment's start.
                foreach (var x in new[] { Settings.LeftSideLength + ViewModel.LeftDistance, Settings.LeftSideLength + Settings.WallLength - ViewModel.RightDistance })
                {
                    gg.Children.Add(new LineGeometry(new Point(x, bottom), new Point(x, top)));
                }
            }
            return gg;
        }
    }
}
