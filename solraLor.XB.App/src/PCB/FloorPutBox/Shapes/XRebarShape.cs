/*
 * Draws only the slab's straight rebars that run along ±X. Each becomes a filled, closed rectangle
 * of its Length by its Diameter around its converted centre, in the same shifted frame as the slab
 * outline. All rectangles share one StreamGeometry with EvenOdd fill, so any area covered by two
 * bars is left unfilled.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.DB;
using xyz = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.PCB.FloorPutBox.Shapes
{
    public class XRebarShape : PCSlabShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var geometry = new StreamGeometry();
            //设置内部填充
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext innerContext = geometry.Open())
            {
                foreach (StraightRebar rebar in PcSlab.Rebars)
                //只绘制X方向的
                {
                    // IsAlmostEqualTo allows for small numeric error. Bars along Y are drawn by
                    // YRebarShape, and bars in other directions are drawn by neither class.
                    if (rebar.Normal.IsAlmostEqualTo(xyz.BasisX) || rebar.Normal.IsAlmostEqualTo(-xyz.BasisX))
                    {
                        xyz direct = rebar.Normal.CrossProduct(xyz.BasisZ);
                        var normal = new Vector(rebar.Normal.X, rebar.Normal.Y);
                        var vdirect = new Vector(direct.X, direct.Y);
                        var length = rebar.Length;
                        var width = rebar.Diameter;

                        Point centerPoint = Convert(rebar.Center);
                        Point p1 = centerPoint - normal * (length / 2);
                        Point p2 = centerPoint + normal * (length / 2);

                        // The corners go round the bar in the order a, b, c, d so the polygon does
                        // not cross itself. Example: centre (0,0), Normal (1,0), Length 1000 and
                        // Diameter 10 give the perpendicular (0,-1). The corners are then
                        // (-500,-5), (500,-5), (500,5) and (-500,5) before the offset.
                        Point a = p1 + vdirect * (width / 2);
                        Point b = p2 + vdirect * (width / 2);
                        Point c = p2 - vdirect * (width / 2);
                        Point d = p1 - vdirect * (width / 2);
                        var points = new List<Point> { a, b, c, d };
                        for (var index = 0; index < points.Count; index++)
                        {
                            Point point = points[index];
                            // The offset is added to a copy of each struct Point, and that copy is
                            // what goes into the figure.
                            point.X = point.X + System.Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                            point.Y = point.Y + System.Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);
                            if (index == 0)
                            {
                                innerContext.BeginFigure(point, isFilled: true, isClosed: true);
                            }
                            else
                            {
                                innerContext.LineTo(point, isStroked: true, isSmoothJoin: true);
                            }
                        }
                    }
                }
            }

            geometry.Freeze();
            return geometry;
        }

        private Point Convert(xyz xyz)
        {
            return new Point(xyz.X * 304.8, xyz.Y * 304.8);
        }
    }
}
