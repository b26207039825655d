/*
 * Right-view shapes, with X along the wall thickness (model Y) and Z up: wall section, beam,
 * stirrup, the bottom bars the current settings would place, and the placed bottom and main
 * rebars. Each shape projects model points by taking their Y and Z in mm, and the base class then
 * shifts the result by the right-view offset.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Shapes.RightView
{
    /// <summary>
    /// 侧面：墙的截面轮廓（无轮廓时为墙厚×墙高的矩形）
    /// </summary>
    public class RvWallShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            // In the fallback, the rectangle starts at Y 0 and at BottomOffset.
            if (!Wall.Profiles.Any())
            {
                return new RectangleGeometry(new Rect(0, Wall.BottomOffset, Wall.Width, Wall.TotalHeight));
            }
            // The polygon's vertices are the start points of the profile curves in their stored
            // order; IsClosed joins the last vertex back to the first.
            var points = Wall.Profiles.Select(a => new Point(a.GetEndPoint(0).Y.Feet2Mm(), a.GetEndPoint(0).Z.Feet2Mm())).ToList();
            var figure = new PathFigure { StartPoint = points.First(), IsClosed = true };
            figure.Segments.Add(new PolyLineSegment(points.Skip(1), true));
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }
    }

    /// <summary>
    /// 侧面：墙顶的梁
    /// </summary>
    public class RvBeamShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing() => new RectangleGeometry(new Rect(BeamSideY, BeamBottom, Wall.BeamWidth, Wall.BeamHeight));
    }

    /// <summary>
    /// 侧面：梁箍筋，闭口箍为矩形，开口箍为U形
    /// </summary>
    public class RvStirrupRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var hoop = Wall.HoopRebars.FirstOrDefault(a => a.Name == "梁闭口箍筋");
            if (hoop != null)
            {
                // Only the first closed hoop is drawn, as a rectangle centred on its centre.
                return new RectangleGeometry(new Rect(hoop.Center.Y.Feet2Mm() - hoop.HoopRebarWidth / 2, hoop.Center.Z.Feet2Mm() - hoop.HoopRebarHeigh / 2, hoop.HoopRebarWidth, hoop.HoopRebarHeigh));
            }
            var uRear = Wall.URears.FirstOrDefault(a => a.Name == "梁开口箍筋");
            if (uRear == null)
            {
                return Geometry.Empty;
            }
            double left = uRear.Location.Y.Feet2Mm() - uRear.BottomLength / 2.0, bottom = uRear.Location.Z.Feet2Mm();
            // The U is open at the top: the path starts at the top of the left leg, runs down,
            // goes across BottomLength and up the right leg, and is not closed.
            var figure = new PathFigure { StartPoint = new Point(left, bottom + uRear.LeftLength) };
            figure.Segments.Add(new PolyLineSegment(new[]
            {
                new Point(left, bottom), new Point(left + uRear.BottomLength, bottom), new Point(left + uRear.BottomLength, bottom + uRear.RightLength)
            }, true));
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }
    }

    /// <summary>
    /// 侧面：按当前设置将放置的底筋截面
    /// </summary>
    public class RvBottomRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            // One circle is drawn per Y from BarYs, all at BarZ, so DoubleSide shows two bars and
            // the other positions show one.
            foreach (var y in BarYs())
            {
                gg.Children.Add(Circle(y, BarZ, Settings.BeamBottomRebarDiameter));
            }
            return gg;
        }
    }

    /// <summary>
    /// 侧面：已放置的底筋截面
    /// </summary>
    public class RvShowBottomRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var rebar in PlacedBottomRebars)
            {
                // Placed bottom bars are marked by a circle at their Location, not drawn along
                // their lines.
                gg.Children.Add(Circle(rebar.Location.Y.Feet2Mm(), rebar.Location.Z.Feet2Mm(), rebar.Diameter));
            }
            return gg;
        }
    }

    /// <summary>
    /// 侧面：已放置的次梁主筋（沿墙厚）
    /// </summary>
    public class RvShowMRebarShape : BeamBottomRebarShape
    {
        protected override Geometry Drawing()
        {
            var gg = new GeometryGroup();
            foreach (var rebar in PlacedMainRebars)
            {
                // Half the length, converted to feet, is stepped both ways along Normal from the
                // centre. The resulting ends are then drawn using only their Y and Z.
                var half = rebar.Normal * (rebar.Length / 2.0).MmToFeet();
                var start = rebar.Center - half;
                var end = rebar.Center + half;
                gg.Children.Add(new LineGeometry(new Point(start.Y.Feet2Mm(), start.Z.Feet2Mm()), new Point(end.Y.Feet2Mm(), end.Z.Feet2Mm())));
            }
            return gg;
        }
    }
}
