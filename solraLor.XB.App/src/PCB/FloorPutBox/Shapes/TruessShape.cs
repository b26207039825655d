/*
 * Draws each truss rebar in plan as three parallel lines plus two zigzags. The lines are the
 * centre line and two edges at Width/2 to either side. The zigzags run between each edge and the
 * centre line in 100-unit steps. Centre points are converted from feet, while Length and Width are
 * used as given. Every figure goes into one StreamGeometry, shifted by the same rebar-extension
 * offset as the slab outline.
 */
using System;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.DB;
using xyz = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.PCB.FloorPutBox.Shapes
{
    public class TruessShape : PCSlabShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var geometry = new StreamGeometry();
            //设置内部填充
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext innerContext = geometry.Open())
            {
                foreach (TrussRebar rebar in PcSlab.TrussRebars)
                {
                    // Normal × Z gives the in-plan perpendicular of the bar; for Normal (1,0,0) it
                    // is (0,-1,0).
                    xyz direct = rebar.Normal.CrossProduct(xyz.BasisZ);
                    var normal = new Vector(rebar.Normal.X, rebar.Normal.Y);
                    var vdirect = new Vector(direct.X, direct.Y);

                    Point centerP = Convert(rebar.Center);
                    Point p1 = centerP - normal * (rebar.Length / 2);
                    Point p2 = centerP + normal * (rebar.Length / 2);

                    // The offset is added only to p1 and p2; p3 to p6 are derived from them
                    // afterwards and so carry it too.
                    p1.X += Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                    p1.Y += Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);
                    p2.X += Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                    p2.Y += Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);

                    var p3 = p1 + vdirect * (rebar.Width / 2);
                    var p4 = p2 + vdirect * (rebar.Width / 2);

                    var p5 = p1 - vdirect * (rebar.Width / 2);
                    var p6 = p2 - vdirect * (rebar.Width / 2);

                    Point a = p3;
                    Point b = p4;

                    Point c = p1;
                    Point d = p2;

                    Point e = p5;
                    Point f = p6;

                    innerContext.BeginFigure(a, isFilled: true, isClosed: false);
                    innerContext.LineTo(b, isStroked: true, isSmoothJoin: true);

                    innerContext.BeginFigure(c, isFilled: true, isClosed: false);
                    innerContext.LineTo(d, isStroked: true, isSmoothJoin: true);

                    innerContext.BeginFigure(e, isFilled: true, isClosed: false);
                    innerContext.LineTo(f, isStroked: true, isSmoothJoin: true);

                    Vector offsetV1 = default(Vector);
                    Vector offsetV2 = default(Vector);
                    // Convert.ToInt32 rounds to the nearest integer, with ties going to even.
                    // Length 1000 gives 10 steps and Length 450 gives 4, and the zigzags span num
                    // × 100 along the bar.
                    var num = System.Convert.ToInt32(rebar.Length / 100);
                    // Both branches step along the bar's own normal and across along its
                    // perpendicular, whatever the bar direction.
                    if (rebar.Normal.X == 1)
                    {
                        offsetV1 = normal * 100 + vdirect * (rebar.Width / 2);
                        offsetV2 = normal * 100 - vdirect * (rebar.Width / 2);
                    }
                    else
                    {
                        offsetV1 = normal * 100 + vdirect * (rebar.Width / 2);
                        offsetV2 = normal * 100 - vdirect * (rebar.Width / 2);
                    }

                    // The zigzag starts on the p3 edge. Even steps add offsetV2, moving 100 along
                    // the bar and Width/2 in to the centre line. Odd steps add offsetV1, moving
                    // 100 along and back out to the edge. The path therefore touches the centre
                    // line at 100, 300 and so on, with a reused as the walking point.
                    innerContext.BeginFigure(p3, isFilled: true, isClosed: false);
                    for (int i = 0; i < num; i++)
                    {
                        if (i % 2 == 0)
                        {
                            a = a + offsetV2;
                            innerContext.LineTo(a, isStroked: true, isSmoothJoin: true);
                        }
                        else
                        {
                            a = a + offsetV1;
                            innerContext.LineTo(a, isStroked: true, isSmoothJoin: true);
                        }
                    }

                    // The mirror zigzag starts from the p5 edge and applies the offsets in the
                    // opposite order, so it meets the centre line at the same points as the first
                    // one.
                    innerContext.BeginFigure(e, isFilled: true, isClosed: false);
                    for (int i = 0; i < num; i++)
                    {
                        if (i % 2 == 0)
                        {
                            e = e + offsetV1;
                            innerContext.LineTo(e, isStroked: true, isSmoothJoin: true);
                        }
                        else
                        {
                            e = e + offsetV2;
                            innerContext.LineTo(e, isStroked: true, isSmoothJoin: true);
                        }
                    }
                }
            }

            geometry.Freeze();
            return geometry;
        }

        /// <summary>
        /// Same feet-to-millimetre conversion as the base class, with Z dropped.
        /// </summary>
        private Point Convert(xyz xyz)
        {
            return new Point(xyz.X * 304.8, xyz.Y * 304.8);
        }
    }
}
