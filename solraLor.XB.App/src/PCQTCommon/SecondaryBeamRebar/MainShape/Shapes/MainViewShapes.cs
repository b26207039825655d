/*
 * Each class draws one layer of the elevation in the secondary-beam rebar window: wall panel, top
 * beam, beam openings, the selected opening, the main bars about to be placed, and bars already
 * placed. All of them rely on the base class, which calls Drawing only once Wall is non-null and
 * supplies SBeam, Settings, RebarCount and Circle. Placed bars come from model coordinates by
 * taking X and Z and converting them with Feet2Mm.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Shapes;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.MainShape.Shapes
{
    /// <summary>
    /// 立面：预制墙板（mm，X沿墙长、Y向上，原点为左侧现浇段左下角的楼面标高处）
    /// </summary>
    public class MainViewWallShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(Wall.LeftSideLength, Wall.BottomOffset, Wall.Length, Wall.TotalHeight));
    }

    /// <summary>
    /// 立面：墙顶的梁
    /// </summary>
    public class MainViewBeamShape : SecondaryBeamRebarShape
    {
        /// <summary>
        /// The beam spans the full panel length and rises from BeamBottom by BeamHeight.
        /// </summary>
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(Wall.LeftSideLength, BeamBottom, Wall.Length, Wall.BeamHeight));
    }

    /// <summary>
    /// 立面：梁上所有次梁洞口
    /// </summary>
    public class MainViewSecondaryBeamShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var opening in Wall.BeamOpenings)
            {
                // The opening's Length becomes the rectangle's height, as in the other opening
                // shapes.
                gg.Children.Add(new RectangleGeometry(new Rect(opening.Left, opening.Bottom, opening.Width, opening.Length)));
            }
            return gg;
        }
    }

    /// <summary>
    /// 立面：所选次梁
    /// </summary>
    public class MainViewShowSecondaryBeamShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var sBeam = SBeam;
            return sBeam == null ? Geometry.Empty : new RectangleGeometry(new Rect(sBeam.Left, sBeam.Bottom, sBeam.Width, sBeam.Length));
        }
    }

    /// <summary>
    /// 立面：按当前设置将放置的次梁主筋截面，第二根与第一根关于洞口中线对称
    /// </summary>
    public class MainViewSRebarShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            var sBeam = SBeam;
            if (sBeam != null)
            {
                // Bars sit BottomDistance above the opening bottom, the same Z that
                // FrontShapeBase.RebarZ uses.
                double y = sBeam.Bottom + ViewModel.BottomDistance;
                gg.Children.Add(Circle(sBeam.Left + ViewModel.LeftDistance, y, Settings.SecondaryBeamMainRebarDiameter));
                if (RebarCount > 1)
                {
                    // The second bar mirrors the first about the opening's vertical centre line.
                    // Example: opening Left 1000, Width 200 and LeftDistance 50 put the bars at x
                    // 1050 and 1150. It is drawn only when the count's integer value exceeds 1.
                    gg.Children.Add(Circle(sBeam.Left + sBeam.Width - ViewModel.LeftDistance, y, Settings.SecondaryBeamMainRebarDiameter));
                }
            }
            return gg;
        }
    }

    /// <summary>
    /// 立面：已放置的梁底筋
    /// </summary>
    public class MainViewShowBRebarShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            // Bars are picked by exact name match, and every line of every match is drawn. Each
            // endpoint's X and Z become the elevation's x and y, and Y is dropped.
            foreach (var line in Wall.ComplexShapeRebars.Where(a => a.Name == "填充墙梁底筋").SelectMany(a => a.RebarLines))
            {
                gg.Children.Add(new LineGeometry(new Point(line.GetEndPoint(0).X.Feet2Mm(), line.GetEndPoint(0).Z.Feet2Mm()),
                    new Point(line.GetEndPoint(1).X.Feet2Mm(), line.GetEndPoint(1).Z.Feet2Mm())));
            }
            return gg;
        }
    }

    /// <summary>
    /// 立面：已放置的次梁主筋截面
    /// </summary>
    public class MainViewShowMRebarShape : SecondaryBeamRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var rebar in Wall.StraightRebars.Where(a => a.Name == "次梁主筋"))
            {
                // The circle is centred on the bar's X and Z, and Diameter is used as stored,
                // without Feet2Mm.
                gg.Children.Add(Circle(rebar.Center.X.Feet2Mm(), rebar.Center.Z.Feet2Mm(), rebar.Diameter));
            }
            return gg;
        }
    }
}
