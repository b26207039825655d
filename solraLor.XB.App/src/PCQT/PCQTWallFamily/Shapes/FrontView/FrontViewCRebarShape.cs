using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.FrontView
{
    /// <summary>
    /// Elevation of the two connection bars, LeftDistance and RightDistance in from the wall's ends: 750 long, from 490 below the storey level.
    /// </summary>
    public class FrontViewCRebarShape : PCQTWallShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                double left = leftOffset;
                double bottom = LevelHeight - (750 - 260);
                foreach (double x in new[] { left + LeftDistance, left + WallLength - RightDistance })
                {
                    gg.Children.Add(Line(x, Y(bottom), x, Y(bottom + 750)));
                }
                return gg;
            }
        }
    }
}
