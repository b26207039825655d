/*
 * Front-view shapes of the beam-bottom-rebar window, with X along the wall length and Z up: wall
 * panel, cast-in-place ends, beam, stirrups, the bars the current settings would place, and the
 * bars already placed. Placed items are read from the wall and projected by dropping their Y. The
 * planned bar's outline is delegated to BeamRebarUtils.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Shapes.FrontView
{
    /// <summary>
    /// 立面：预制墙板（原点为左侧现浇段左下角的楼面标高处）
    /// </summary>
    public class FrontViewWallShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(Wall.LeftSideLength, Wall.BottomOffset, Wall.Length, Wall.TotalHeight));
    }

    /// <summary>
    /// 立面：两侧现浇段
    /// </summary>
    public class FrontViewLRShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            // A side with zero or negative length gets no rectangle, so a wall without cast ends
            // draws an empty group.
            if (Wall.LeftSideLength > 0)
            {
                gg.Children.Add(new RectangleGeometry(new Rect(0, Wall.BottomOffset, Wall.LeftSideLength, Wall.TotalHeight)));
            }
            if (Wall.RightSideLength > 0)
            {
                gg.Children.Add(new RectangleGeometry(new Rect(Wall.LeftSideLength + Wall.Length, Wall.BottomOffset, Wall.RightSideLength, Wall.TotalHeight)));
            }
            return gg;
        }
    }

    /// <summary>
    /// 立面：墙顶的梁
    /// </summary>
    public class FrontViewBeamShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(Wall.LeftSideLength, BeamBottom, Wall.Length, Wall.BeamHeight));
    }

    /// <summary>
    /// 立面：梁箍筋，每道一条竖线
    /// </summary>
    public class FrontViewSRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var hoop in Wall.HoopRebars.Where(a => a.Name == "梁闭口箍筋"))
            {
                double x = hoop.Center.X.Feet2Mm(), z = hoop.Center.Z.Feet2Mm();
                // A closed hoop shows as a line through its centre spanning its full height.
                gg.Children.Add(new LineGeometry(new Point(x, z - hoop.HoopRebarHeigh / 2), new Point(x, z + hoop.HoopRebarHeigh / 2)));
            }
            foreach (var uRear in Wall.URears.Where(a => a.Name == "梁开口箍筋"))
            {
                double x = uRear.Location.X.Feet2Mm(), z = uRear.Location.Z.Feet2Mm();
                // An open U stirrup is drawn upward from its location by the length of its left
                // leg.
                gg.Children.Add(new LineGeometry(new Point(x, z), new Point(x, z + uRear.LeftLength)));
            }
            return gg;
        }
    }

    /// <summary>
    /// 立面：按当前设置将放置的底筋，弯折取自设置（枚举值即BeamRebarUtils的弯折代号）
    /// </summary>
    public class FrontViewBRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            var settings = Settings;
            // The anchor point is the middle of the panel length at the underside of the planned
            // bar, that is BarZ minus half a diameter.
            BeamRebarUtils.CreateBottomRebar(gg, Wall, new Point(Wall.LeftSideLength + Wall.Length / 2.0, BarZ - settings.BeamBottomRebarDiameter / 2.0),
                settings.BeamBottomRebarLeft, settings.BeamBottomRebarRight, settings.BeamBottomRebarDiameter,
                (int)settings.BeamBottomRebarInnerBend, (int)settings.BeamBottomRebarOutBend_Left, (int)settings.BeamBottomRebarOutBend_Right);
            return gg;
        }
    }

    /// <summary>
    /// 立面：已放置的底筋
    /// </summary>
    public class FrontViewShowBRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            // Every line of every placed bottom bar is flattened to its X and Z, so bends show as
            // separate segments.
            foreach (var line in PlacedBottomRebars.SelectMany(a => a.RebarLines))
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
    public class FvShowMRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var rebar in PlacedMainRebars)
            {
                // Each placed main rebar is drawn as a circle of its diameter at its centre's X
                // and Z.
                gg.Children.Add(Circle(rebar.Center.X.Feet2Mm(), rebar.Center.Z.Feet2Mm(), rebar.Diameter));
            }
            return gg;
        }
    }
}
