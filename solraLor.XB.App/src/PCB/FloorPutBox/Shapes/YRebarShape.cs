/*
 * Does for straight rebars along ±Y what the X-bar shape does for ±X. Each bar becomes a closed
 * rectangle of Length by Diameter around its centre converted from feet. It is shifted by the
 * larger left/right and larger bottom/top rebar extensions, and all bars share one frozen
 * StreamGeometry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.DB;
using xyz = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.PCB.FloorPutBox.Shapes
{
    public class YRebarShape : PCSlabShape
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
                    //只绘制Y方向的
                {
                    // Only bars whose Normal is close to ±Y are drawn here; bars along X are left
                    // to XRebarShape.
                    if (rebar.Normal.IsAlmostEqualTo(xyz.BasisY) || rebar.Normal.IsAlmostEqualTo(-xyz.BasisY))
                    {
                        // For Normal (0,1,0) the cross product with Z is (1,0,0), so the bar's
                        // diameter is laid out along X.
                        var direct = rebar.Normal.CrossProduct(xyz.BasisZ);
                        var normal = new Vector(rebar.Normal.X, rebar.Normal.Y);
                        var vdirect = new Vector(direct.X, direct.Y);
                        var length = rebar.Length;
                        var width = rebar.Diameter;

                        var centerPoint = Convert(rebar.Center);
                        var p1 = centerPoint - normal * (length / 2);
                        var p2 = centerPoint + normal * (length / 2);

                        // Example: centre (0,0), Length 800 and Diameter 8 give corners (4,-400),
                        // (4,400), (-4,400) and (-4,-400) before the offset.
                        var a = p1 + vdirect * (width / 2);
                        var b = p2 + vdirect * (width / 2);
                        var c = p2 - vdirect * (width / 2);
                        var d = p1 - vdirect * (width / 2);
                        var points = new List<Point> { a, b, c, d };

                        for (var index = 0; index < points.Count; index++)
                        {
                            var point = points[index];
                            point.X = point.X + System.Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                            point.Y = point.Y + System.Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);
                            if (index == 0)
                            {
                                // The first corner opens a filled, closed figure, and the LineTo
                                // calls complete it back to this corner.
                                innerContext.BeginFigure(point, true, true);
                            }
                            else
                            {
                                innerContext.LineTo(point, true, true);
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
            // Revit feet become millimetres (×304.8), and the Z coordinate is dropped.
            return new Point(xyz.X * 304.8, xyz.Y * 304.8);
        }
    }
}
