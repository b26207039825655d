/*
 * Draws the slab's straight rebars that run along the Y axis as a single WPF shape. Each
 * qualifying rebar becomes a closed rectangle: its length runs along its normal and its diameter
 * sets the width. The rectangle is centred on the rebar's centre, converted from feet to
 * millimetres and shifted by the inherited MaxLeftLength and MaxBottomLength.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using solraLor.XB.DB;
using Point = System.Windows.Point;

namespace solraLor.XB.App.PCB.FloorAddedRebar.Shapes
{
    public class YRebarShape : PCSlabShape
    {
        /// <summary>
        /// The geometry is rebuilt from PcSlab on every read.
        /// </summary>
        protected override System.Windows.Media.Geometry DefiningGeometry => Drawing();

        private System.Windows.Media.Geometry Drawing()
        {
            StreamGeometry geometry = new StreamGeometry();
            // With even-odd fill, areas where two rectangles overlap are left unfilled.
            geometry.FillRule = FillRule.EvenOdd;

            using (StreamGeometryContext ctx = geometry.Open())
            {
                foreach (StraightRebar rebar in PcSlab.Rebars)
                {
                    // Rebars whose normal points either way along Y are drawn; all others are
                    // skipped.
                    if (rebar.Normal.IsAlmostEqualTo(XYZ.BasisY) || rebar.Normal.IsAlmostEqualTo(-XYZ.BasisY))
                    {
                        // Crossing a Y normal with Z gives an X-axis vector, e.g. (0,1,0) ×
                        // (0,0,1) = (1,0,0), which sets the width direction.
                        var secondNormal = rebar.Normal.CrossProduct(XYZ.BasisZ);

                        var normal_vec = new Vector(rebar.Normal.X, rebar.Normal.Y);
                        var secondNormal_vec = new Vector(secondNormal.X, secondNormal.Y);

                        var length = ((PCRebar)rebar).Length;
                        var diameter = ((PCRebar)rebar).Diameter;
                        var insertpoint = Convert(rebar.Center);

                        var begin = insertpoint - normal_vec * (length / 2);
                        var end = insertpoint + normal_vec * (length / 2);

                        var p1 = begin + secondNormal_vec * (diameter / 2);
                        var p2 = end + secondNormal_vec * (diameter / 2);
                        var p3 = end - secondNormal_vec * (diameter / 2);
                        var p4 = begin - secondNormal_vec * (diameter / 2);

                        var pts = new List<Point>() { p1, p2, p3, p4 };
                        for (int i = 0; i < pts.Count; i++)
                        {
                            var p = pts[i];
                            p.X += MaxLeftLength;
                            p.Y += MaxBottomLength;

                            if (i == 0)
                            {
                                // The first corner starts a filled, closed figure, so the fourth
                                // corner joins back to the first.
                                ctx.BeginFigure(p, true, true);
                            }
                            else
                            {
                                ctx.LineTo(p, true, true);
                            }
                        }
                    }
                }
            }
            geometry.Freeze();

            return geometry;
        }

        private Point Convert(XYZ xyz)
        {
            // Revit coordinates are in feet; 304.8 converts them to millimetres, e.g. 2 ft becomes
            // 609.6.
            return new Point(xyz.X * 304.8, xyz.Y * 304.8);
        }
    }
}
