/*
 * Builds the symbols for a wall's electrical boxes as one WPF geometry. Drawing runs a pass over
 * SyveniaWall.ElectricalBoxs for each symbol kind, picks boxes by a substring of their Name, and
 * adds each box's frozen stroke path plus its ellipse or rectangle primitives to one shared
 * GeometryGroup. A box's Location.X plus the larger horizontal rebar extension becomes the canvas
 * x, and Location.Z plus OffsetY becomes the canvas y; Location.Y is not used.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.DB;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    public class ShowS31Shape : PutBoxViewWallShape
    {
        /// <summary>
        /// Shape reads this property to get the geometry it renders; each read builds a new group
        /// from the current wall data.
        /// </summary>
        protected override Geometry DefiningGeometry => this.Drawing();

        private Geometry Drawing()
        {
            // Every symbol's x is shifted by the larger of the two horizontal rebar extensions,
            // e.g. left 200 and right 150 give 200.
            var xOffset = Math.Max(SyveniaWall.HRebar_LeftExtendedLength, SyveniaWall.HRebar_RightExtendedLength);
            // Filters below are substring matches, so a box whose Name matches several of them is
            // drawn once per match.
            var gg = new GeometryGroup();
            #region 新插入的斜三通盒
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("S31")))
            {
                // xStart and zStart are the top-left of a 110 by 110 square centred on the box, so
                // the shapes add 55 back to reach the centre; e.g. X 1000 with offset 200 gives
                // xStart 1145 and centre x 1200.
                var xStart = e.Location.X + xOffset - 55;
                var zStart = e.Location.Z + OffsetY - 55;
                var outRect = new EllipseGeometry();
                // The outer circle of radius 55 and the inner one of radius 45 share the box
                // centre and form a ring 10 wide.
                outRect.Center = new Point(xStart + 55, zStart + 55);
                outRect.RadiusX = 55;
                outRect.RadiusY = 55;
                var inRect = new EllipseGeometry();
                inRect.Center = new Point(xStart + 55, zStart + 55);
                inRect.RadiusX = 45;
                inRect.RadiusY = 45;
                var path = new StreamGeometry { FillRule = FillRule.EvenOdd };

                using (var context = path.Open())
                {
                    // top Left
                    var tombLeft = new Point(xStart, zStart + 55);
                    var tombRight = new Point(xStart + 110, zStart + 55);

                    var tombTop = new Point(xStart + 55, zStart);
                    var tombBottom = new Point(xStart + 55, zStart + 110);

                    // Two single-segment figures make a cross through the centre whose arms span
                    // the outer circle's 110 diameter; the false argument leaves each figure
                    // unclosed.
                    context.BeginFigure(tombLeft, true, false);
                    context.LineTo(tombRight, true, true);

                    context.BeginFigure(tombTop, true, false);
                    context.LineTo(tombBottom, true, true);
                }
                // Freezing makes the finished path read-only before it joins the group.
                path.Freeze();
                gg.Children.Add(path);
                gg.Children.Add(outRect);
                gg.Children.Add(inRect);
            }
            #endregion
            #region 放样穿墙管
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("S32")))
            {
                // otDa is the outer circle's radius and sets the sizes derived below.
                int otDa = 50;
                var xCenter = e.Location.X + xOffset;
                var zCenter = e.Location.Z + OffsetY;
                var outRect = new EllipseGeometry();
                outRect.Center = new Point(xCenter, zCenter);
                outRect.RadiusX = otDa;
                outRect.RadiusY = otDa;
                // sqrt(50*50*0.5) ≈ 35.36 is half the side of the square inscribed in the outer
                // circle, so the square's corners lie on that circle and the inner circle of the
                // same radius touches the square's sides.
                var interRadius = Math.Sqrt(otDa * otDa * 0.5d);
                var interRect = new RectangleGeometry();
                var size = new Size(interRadius * 2, interRadius * 2);
                var start = new Point(outRect.Center.X - interRadius, outRect.Center.Y - interRadius);
                interRect.Rect = new Rect(start, size);
                var irect = new EllipseGeometry();
                irect.Center = new Point(xCenter, zCenter);
                irect.RadiusX = interRadius;
                irect.RadiusY = interRadius;

                var path = new StreamGeometry { FillRule = FillRule.EvenOdd };

                using (var context = path.Open())
                {
                    #region 画I

                    var one1 = start;
                    // Each corner tick starts at a square corner and runs diagonally outward by 40
                    // in x and 40 in y; e.g. the top-left one goes from start to start minus (40,
                    // 40).
                    var one2 = one1 - new Vector(1, 1) * 40;

                    var one3 = start + new Vector(1, 0) * interRadius * 2;
                    var one4 = one3 - new Vector(-1, 1) * 40;

                    var two1 = start + new Vector(0, 1) * interRadius * 2;
                    var two2 = two1 + new Vector(-1, 1) * 40;

                    var two3 = two1 + new Vector(1, 0) * interRadius * 2;
                    var two4 = two3 + new Vector(1, 1) * 40;

                    // The four axial ticks run from the outer circle at distance 50 to distance 90
                    // from the centre, along +y, +x, -x and -y.
                    var three1 = outRect.Center + new Vector(0, 1) * otDa;
                    var three2 = three1 + new Vector(0, 1) * 40;

                    var four1 = outRect.Center + new Vector(1, 0) * otDa;
                    var four2 = four1 + new Vector(1, 0) * 40;

                    var five1 = outRect.Center + new Vector(-1, 0) * otDa;
                    var five2 = five1 + new Vector(-1, 0) * 40;

                    var six1 = outRect.Center + new Vector(0, -1) * otDa;
                    var six2 = six1 + new Vector(0, -1) * 40;


                    context.BeginFigure(one1, true, false);
                    context.LineTo(one2, true, true);

                    context.BeginFigure(one3, true, false);
                    context.LineTo(one4, true, true);


                    context.BeginFigure(two1, true, false);
                    context.LineTo(two2, true, true);


                    context.BeginFigure(two3, true, false);
                    context.LineTo(two4, true, true);


                    context.BeginFigure(three1, true, false);
                    context.LineTo(three2, true, true);


                    context.BeginFigure(four1, true, false);
                    context.LineTo(four2, true, true);

                    context.BeginFigure(five1, true, false);
                    context.LineTo(five2, true, true);

                    context.BeginFigure(six1, true, false);
                    context.LineTo(six2, true, true);
                    #endregion

                }
                path.Freeze();
                gg.Children.Add(path);
                gg.Children.Add(outRect);
                gg.Children.Add(interRect);
                gg.Children.Add(irect);
            }
            #endregion

            #region 水平吊装面装饰吊钉
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("吊钉")))
            {
                // ha is the arc radius; center is the arc's left end, 47 left of the box, so the
                // arc's chord spans 94 across the box centre.
                var ha = 47;
                var xCenter = e.Location.X + xOffset;
                var zCenter = e.Location.Z + OffsetY;
                var center = new Point(xCenter - ha, zCenter);

                var path = new StreamGeometry { FillRule = FillRule.EvenOdd };

                using (var context = path.Open())
                {
                    #region 画I
                    context.BeginFigure(center, true, false);
                    var sweep = SweepDirection.Clockwise;
                    // With a radius equal to half the chord and isLargeArc false, this is a half
                    // circle; Clockwise chooses which side of the chord it bulges toward.
                    context.ArcTo(new Point(center.X + ha * 2, center.Y), new Size(ha, ha), 0, false, sweep, true, false);

                    // The left half of the outline is traced from 15 toward -y of the chord: left
                    // 18, then 8 toward -y, then 7 toward -y and right 8, then 455 toward -y, then
                    // left 8 and 7 toward -y, then 3 more, ending 495 from the chord.
                    var startCloud = new Point(xCenter, center.Y) - new Vector(0, 1) * 15;
                    var oneC = startCloud - new Vector(1, 0) * 18;
                    var twoC = oneC - new Vector(0, 1) * 8;
                    var threeC = twoC - new Vector(0, 1) * 7 + new Vector(1, 0) * 8;
                    var fourC = threeC - new Vector(0, 1) * 455;
                    var fiveC = fourC - new Vector(1, 0) * 8 - new Vector(0, 1) * 7;
                    var sixC = fiveC - new Vector(0, 1) * 3;

                    context.BeginFigure(startCloud, true, false);
                    context.LineTo(oneC, true, true);
                    context.LineTo(twoC, true, true);
                    context.LineTo(threeC, true, true);
                    context.LineTo(fourC, true, true);
                    context.LineTo(fiveC, true, true);
                    context.LineTo(sixC, true, true);
                    // The right-side offsets of 36 and 20 mirror the left points about xCenter,
                    // since those sit 18 and 10 left of it; the result is a 20-wide shank with
                    // 36-wide ends.
                    context.LineTo(sixC + new Vector(1, 0) * 36, true, true);
                    context.LineTo(fiveC + new Vector(1, 0) * 36, true, true);

                    context.LineTo(fourC + new Vector(1, 0) * 20, true, true);
                    context.LineTo(threeC + new Vector(1, 0) * 20, true, true);
                    context.LineTo(twoC + new Vector(1, 0) * 36, true, true);
                    context.LineTo(oneC + new Vector(1, 0) * 36, true, true);
                    context.LineTo(startCloud, true, true);
                    #endregion
                }
                path.Freeze();
                gg.Children.Add(path);

            }
            #endregion
            #region S19基本型出线盒
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("S19")))
            {
                // The circle of radius 44 is inscribed in the 88 by 88 square built around the
                // same centre.
                var ts1 = 44;
                var xCenter = e.Location.X + xOffset;
                var zCenter = e.Location.Z + OffsetY;
                var center = new Point(xCenter, zCenter);
                var outRect = new EllipseGeometry();
                outRect.Center = center;
                outRect.RadiusX = ts1;
                outRect.RadiusY = ts1;
                var interRect = new RectangleGeometry();
                var size = new Size(ts1 * 2, ts1 * 2);
                var start = new Point(outRect.Center.X - ts1, outRect.Center.Y - ts1);
                interRect.Rect = new Rect(start, size);


                var path = new StreamGeometry { FillRule = FillRule.EvenOdd };

                using (var context = path.Open())
                {
                    #region 画I
                    var ts2 = 44;
                    var xCenterS = e.Location.X + xOffset;
                    var zCenterS = e.Location.Z + OffsetY;
                    var centerS = new Point(xCenterS, zCenterS);

                    // Each cross arm reaches 88 from the centre, 176 in total, so it extends 44
                    // past the square on each side.
                    var tab1 = centerS - new Vector(1, 0) * ts2 * 2;
                    var tab2 = centerS + new Vector(1, 0) * ts2 * 2;
                    var taa1 = centerS - new Vector(0, 1) * ts2 * 2;
                    var taa2 = centerS + new Vector(0, 1) * ts2 * 2;


                    context.BeginFigure(tab1, true, false);
                    context.LineTo(tab2, true, true);

                    context.BeginFigure(taa1, true, false);
                    context.LineTo(taa2, true, true);
                    #endregion
                }
                path.Freeze();
                gg.Children.Add(path);
                gg.Children.Add(outRect);
                gg.Children.Add(interRect);
            }
            #endregion

            #region 单线盒手孔口
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("单线盒手孔")))
            {
                // The outline is a trapezoid 110 wide on top, 100 wide at the bottom and 180 tall.
                var topW = 110;
                var downW = 100;
                var height = 180;
                // center is the top-left corner: half the top width left of the box and a full
                // height toward -y, so the narrower bottom edge lies at the box's Z and is centred
                // on its X; 110 / 2 is integer division giving 55.
                var xCenter = e.Location.X + xOffset - topW / 2;
                var zCenter = e.Location.Z + OffsetY - height;
                var center = new Point(xCenter, zCenter);
                var path = new StreamGeometry { FillRule = FillRule.EvenOdd };

                using (var context = path.Open())
                {
                    #region 画I
                    var p1 = center + new Vector(1, 0) * topW;
                    // Each bottom corner is inset (110 - 100) / 2.0 = 5 from the top corner above
                    // it.
                    var p2 = p1 - new Vector(1, 0) * (topW - downW) / 2.0 + new Vector(0, 1) * height;
                    var p3 = center + new Vector(1, 0) * (topW - downW) / 2.0 + new Vector(0, 1) * height;

                    // isClosed true joins p3 back to center, completing the four-sided outline.
                    context.BeginFigure(center, true, true);
                    context.LineTo(p1, true, true);
                    context.LineTo(p2, true, true);
                    context.LineTo(p3, true, true);
                    #endregion
                }
                path.Freeze();
                gg.Children.Add(path);
            }
            #endregion

            #region 双线盒手孔口
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("双线盒手孔")))
            {
                // Same trapezoid layout as the previous pass with a 180 top and 170 bottom, still
                // a 5 inset per side.
                var topW = 180;
                var downW = 170;
                var height = 180;
                var xCenter = e.Location.X + xOffset - topW / 2;
                var zCenter = e.Location.Z + OffsetY - height;
                var center = new Point(xCenter, zCenter);
                var path = new StreamGeometry { FillRule = FillRule.EvenOdd };

                using (var context = path.Open())
                {
                    #region 画I
                    var p1 = center + new Vector(1, 0) * topW;
                    var p2 = p1 - new Vector(1, 0) * (topW - downW) / 2.0 + new Vector(0, 1) * height;
                    var p3 = center + new Vector(1, 0) * (topW - downW) / 2.0 + new Vector(0, 1) * height;

                    context.BeginFigure(center, true, true);
                    context.LineTo(p1, true, true);
                    context.LineTo(p2, true, true);
                    context.LineTo(p3, true, true);
                    #endregion
                }
                path.Freeze();
                gg.Children.Add(path);
            }
            #endregion

            #region 
            foreach (var e in SyveniaWall.ElectricalBoxs.Where(a => a.Name.Contains("圆洞")))
            {
                var diameter = 0;
                // The text left after removing the keyword and trimming is read as an integer
                // diameter, e.g. "圆洞 80" gives 80; if parsing fails, TryParse sets diameter to 0
                // and a zero-radius ellipse is still added.
                int.TryParse(e.Name.Replace("圆洞", "").Trim(), out diameter);
                var xCenter = e.Location.X + xOffset;
                var zCenter = e.Location.Z + OffsetY;
                var center = new Point(xCenter, zCenter);
                var outRect = new EllipseGeometry();
                outRect.Center = center;
                // Dividing by 2.0 keeps odd diameters exact, e.g. 75 gives a radius of 37.5.
                outRect.RadiusX = diameter / 2.0;
                outRect.RadiusY = diameter / 2.0;
                gg.Children.Add(outRect);
            }
            #endregion
            return gg;
        }
    }
}
