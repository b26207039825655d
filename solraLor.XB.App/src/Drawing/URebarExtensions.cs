/*
 * Extension methods that turn a URear rebar description into DXF blocks for a front, a top and a
 * side view, and compute its mass. Each Draw method builds one closed lightweight polyline around
 * the origin and wraps it in a block named by GetBlockName plus a view suffix, so bars with equal
 * name, diameter, lengths and hook angles give equal block names. Rounded ends are written as a
 * plain vertex followed by an identical vertex whose bulge is the arc's included angle. The
 * zero-length segment between them adds no visible length, and the bulge curves the following
 * segment. No state is shared between calls.
 */
using DxfLwPolyline = WW.Cad.Model.Entities.DxfLwPolyline;
using DxfLwPolylineVertex = WW.Cad.Model.Entities.DxfLwPolyline.Vertex;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Cad.Model.Tables;
using System;
using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;
namespace solraLor.XB.App.Drawing
{
    public static class URebarExtensions
    {
        public static string GetBlockName(this URear uRear)
        {
            // Hook angles use ?., so a missing hook leaves an empty segment; e.g. name U1,
            // diameter 10, lengths 1000/200/200/300 and no hooks give U1-10-1000-200-200-300--.
            return $"{uRear.Name}-{uRear.Diameter}-{uRear.Length}-{uRear.LeftLength}-{uRear.RightLength}-{uRear.BottomLength}-{uRear.StartHook?.Angle}-{uRear.EndHook?.Angle}";
        }

        /// <summary>
        /// Front outline of width Diameter spanning from -LeftLength/2 to +RightLength/2. Vertices
        /// go bottom-left, top-left, top-right, bottom-right, and closing the polyline draws the
        /// bottom edge.
        /// </summary>
        public static DxfBlock DrawFront(this URear uRear)
        {
            DxfBlock block = new DxfBlock(uRear.GetBlockName() + "-Front");
            DxfLwPolyline poly = new DxfLwPolyline();
            DxfLwPolyline.VertexCollection vertices = new DxfLwPolyline.VertexCollection();
            Vector2D v1 = new Vector2D(1, 0);
            Vector2D v2 = new Vector2D(0, 1);
            // bottom
            {
                Point2D p1;
                Point2D p2;
                // The left end is rounded when a start hook has a non-zero angle or the name
                // contains U; the right end checks only EndHook.
                if ((uRear.StartHook != null && uRear.StartHook.Angle != 0) || uRear.Name.Contains("U"))
                {
                    // A bulge of -π makes a clockwise semicircle from (x, -D/2) to (x, +D/2) that
                    // bulges left, so its centre sits D/2 inside the end. E.g. LeftLength 200, D
                    // 10: p1 = (-95, -5) and the arc reaches x = -100, the same extent as a square
                    // end.
                    p1 = Point2D.Zero - v1 * (uRear.LeftLength / 2d - uRear.Diameter / 2d) - v2 * uRear.Diameter / 2;
                    vertices.Add(p1);
                    vertices.Add(new DxfLwPolylineVertex
                    (
                        p1,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)
                    ));
                    p1 += v2 * uRear.Diameter;
                    vertices.Add(p1);
                }
                else
                {
                    // Square end: a straight vertical edge at x = -LeftLength/2.
                    p2 = Point2D.Zero - v1 * uRear.LeftLength / 2 - v2 * uRear.Diameter / 2;
                    vertices.Add(p2);
                    p2 += v2 * uRear.Diameter;
                    vertices.Add(p2);
                }
            }
            // top
            {
                Point2D p3;
                Point2D p4;
                if (uRear.EndHook != null && uRear.EndHook.Angle != 0)
                {
                    // Same clockwise semicircle traversed top to bottom, so it bulges right and
                    // reaches x = +RightLength/2.
                    p3 = Point2D.Zero + v1 * (uRear.RightLength / 2d - uRear.Diameter / 2d) + v2 * uRear.Diameter / 2;
                    vertices.Add(p3);
                    vertices.Add(new DxfLwPolylineVertex
                    (
                        p3,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)
                    ));
                    p3 += -v2 * uRear.Diameter;
                    vertices.Add(p3);
                }
                else
                {
                    p4 = Point2D.Zero + v1 * uRear.RightLength / 2 + v2 * uRear.Diameter / 2;
                    vertices.Add(p4);
                    p4 += -v2 * uRear.Diameter;
                    vertices.Add(p4);
                }
            }
            
            poly.Vertices.AddRange(vertices);
            poly.Closed = true;
            block.Entities.Add(poly);
            
            return block;
        }

        /// <summary>
        /// Top view of a U bar: the same rounded-end outline as DrawFront, but spanning
        /// BottomLength and always rounded at both ends whatever the hooks. E.g. BottomLength 300,
        /// D 10 gives arc centres at x = ±145 and an extent of ±150.
        /// </summary>
        public static DxfBlock DrawTop_U(this URear uRear)
        {
            DxfBlock block = new DxfBlock(uRear.GetBlockName() + "-Top");
            DxfLwPolyline poly = new DxfLwPolyline();
            DxfLwPolyline.VertexCollection vertices = new DxfLwPolyline.VertexCollection();
            Vector2D v1 = new Vector2D(1, 0);
            Vector2D v2 = new Vector2D(0, 1);
            // bottom
            {
                Point2D p1;
                {
                    p1 = Point2D.Zero - v1 * (uRear.BottomLength / 2d - uRear.Diameter / 2d) - v2 * uRear.Diameter / 2;
                    vertices.Add(p1);
                    vertices.Add(new DxfLwPolylineVertex
                    (
                        p1,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)
                    ));
                    p1 += v2 * uRear.Diameter;
                    vertices.Add(p1);
                }
            }
            // top
            {
                Point2D p3;
                {
                    p3 = Point2D.Zero + v1 * (uRear.BottomLength / 2d - uRear.Diameter / 2d) + v2 * uRear.Diameter / 2;
                    vertices.Add(p3);
                    vertices.Add(new DxfLwPolylineVertex
                    (
                        p3,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)
                    ));
                    p3 += -v2 * uRear.Diameter;
                    vertices.Add(p3);
                }
            }
            poly.Vertices.AddRange(vertices);
            poly.Closed = true;
            block.Entities.Add(poly);
            return block;
        }

        /// <summary>
        /// Top view built from hook ends alone, each centred D/2 inside x = ±31.5 regardless of the
        /// bar lengths; e.g. D 10 puts the start arc at x = -26.5. Without a hooked end no vertex
        /// is added, so the block holds an empty closed polyline. With one hooked end, only that
        /// end's three vertices form the outline.
        /// </summary>
        public static DxfBlock DrawTop(this URear uRear)
        {
            DxfBlock block = new DxfBlock(uRear.GetBlockName()+"-Top");
            DxfLwPolyline poly = new DxfLwPolyline();
            DxfLwPolyline.VertexCollection vertices = new DxfLwPolyline.VertexCollection();
            Vector2D v1 = new Vector2D(1, 0);
            Vector2D v2 = new Vector2D(0, 1);
            // bottom
            {
                Point2D p1;
                if (uRear.StartHook != null && uRear.StartHook.Angle != 0 )
                {
                    p1 = Point2D.Zero - v1 * (31.5 - uRear.Diameter / 2d) - v2 * uRear.Diameter / 2;
                    vertices.Add(p1);
                    vertices.Add(new DxfLwPolylineVertex
                    (
                        p1,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)
                    ));
                    p1 += v2 * uRear.Diameter;
                    vertices.Add(p1);
                }
            }
            // top
            {
                Point2D p3;
                if (uRear.EndHook != null && uRear.EndHook.Angle != 0)
                {
                    p3 = Point2D.Zero + v1 * (31.5 - uRear.Diameter / 2d) + v2 * uRear.Diameter / 2;
                    vertices.Add(p3);
                    vertices.Add(new DxfLwPolylineVertex
                    (
                        p3,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)
                    ));
                    p3 += -v2 * uRear.Diameter;
                    vertices.Add(p3);
                }
            }
            poly.Vertices.AddRange(vertices);
            poly.Closed = true;
            block.Entities.Add(poly);
            return block;
        }


        /// <summary>
        /// The RebarQuality entry for the diameter divided by 1000 gives qpm, which multiplies the
        /// straight length BottomLength + LeftLength + RightLength; Length is not used.
        /// </summary>
        public static double GetQuality(this URear uRear)
        {
            double qpm = XBConfig.RebarQuality[uRear.Diameter] / 1000;
            double m = qpm * (uRear.BottomLength + uRear.LeftLength + uRear.RightLength);
            if (uRear.StartHook != null && uRear.StartHook.Angle != 0)
            {
                // Each hook adds its tail Length plus the arc length π·|angle|·Radius/180, minus
                // Diameter and Radius. E.g. Length 50, angle 135, Radius 20, Diameter 10 adds 50 +
                // 47.12 - 10 - 20 = 67.12 times qpm.
                m += qpm * (uRear.StartHook.Length + Math.PI * Math.Abs(uRear.StartHook.Angle) * uRear.StartHook.Radius / 180 - uRear.Diameter - uRear.StartHook.Radius);
            }
            if (uRear.EndHook != null && uRear.EndHook.Angle != 0)
            {
                m += qpm * (uRear.EndHook.Length + Math.PI * Math.Abs(uRear.EndHook.Angle) * uRear.EndHook.Radius / 180 - uRear.Diameter - uRear.EndHook.Radius);
            }
            return m;
        }
        /// <summary>
        /// Side view of a U bar. The bottom run spans x = ±BottomLength/2 at y = 0, and the legs
        /// rise to LeftLength - 2.5D and RightLength - 2.5D. The outline goes down the outer left
        /// leg, across the bottom, up the outer right leg and over the optional end hook. It then
        /// returns along the inner face offset by D and passes the optional start hook before
        /// closing.
        /// </summary>
        public static DxfBlock DrawSide(this URear uRear)
        {
            DxfBlock block = new DxfBlock(uRear.GetBlockName()+"-Side");
            DxfLwPolyline poly = new DxfLwPolyline();
            DxfLwPolyline.VertexCollection vertices = new DxfLwPolyline.VertexCollection();
            Vector2D v1 = new Vector2D(1, 0);
            Vector2D v2 = new Vector2D(0, 1);
            double halfpi = Math.PI / 2;
            Point2D center = Point2D.Zero;
            Point2D right = center + v1 * uRear.BottomLength / 2;
            Point2D left = center - v1 * uRear.BottomLength / 2;
            Point2D rightToUp = right + v2 * uRear.RightLength;
            Point2D leftToUp = left + v2 * uRear.LeftLength;
            //左下半弧
            vertices.Add(leftToUp - v2 * 2.5 * uRear.Diameter);
            vertices.Add(left + v2 * 2.5 * uRear.Diameter);
            // Outer corners are counter-clockwise quarter circles (bulge π/2) of radius 2.5D; e.g.
            // BottomLength 300, D 10 runs the first from (-150, 25) to (-125, 0).
            vertices.Add(new DxfLwPolylineVertex(left + v2 * 2.5 * uRear.Diameter, DxfVertex2D.GetBulgeFromIncludedAngle(halfpi)));

            //下横
            vertices.Add(left + v1 * 2.5 * uRear.Diameter);
            vertices.Add(right - v1 * 2.5 * uRear.Diameter);
            vertices.Add(new DxfLwPolylineVertex(right - v1 * 2.5 * uRear.Diameter, DxfVertex2D.GetBulgeFromIncludedAngle(halfpi)));
            //右上半弧
            vertices.Add(right + v2 * 2.5 * uRear.Diameter);
            vertices.Add(rightToUp - v2 * 2.5 * uRear.Diameter);
            Point2D rtuDot = rightToUp - v2 * 2.5 * uRear.Diameter;
            // With an end hook, the outer leg top sweeps an arc whose included angle is the hook
            // angle, then runs the hook Length along -normalv. It steps D along -normal2, runs
            // back, and sweeps by the negative angle to the inner face. Without an end hook, the
            // next vertex closes the leg with a straight square end.
            if (uRear.EndHook != null && uRear.EndHook.Angle != 0)
            {
                // The angle is converted from degrees to radians; normal2 points along that angle,
                // and normalv is a quarter turn clockwise from it.
                double angle = uRear.EndHook.Angle / 180 * Math.PI;
                Vector2D normalv = Vector2D.FromAngle(angle - Math.PI / 2);
                Vector2D normal2 = Vector2D.FromAngle(normalv.GetAngle() + Math.PI / 2);
                vertices.Add(new DxfLwPolylineVertex(rtuDot, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
                rtuDot -= new Vector2D(uRear.EndHook.Radius + uRear.Diameter / 2d, 0) - normal2 * (uRear.EndHook.Radius + uRear.Diameter / 2d);
                vertices.Add(rtuDot);
                rtuDot -= normalv * uRear.EndHook.Length;
                vertices.Add(rtuDot);
                rtuDot -= normal2 * uRear.Diameter;
                vertices.Add(rtuDot);
                rtuDot += normalv * uRear.EndHook.Length;
                vertices.Add(new DxfLwPolylineVertex(rtuDot, DxfVertex2D.GetBulgeFromIncludedAngle(-angle)));
            }
            vertices.Add(rightToUp - v2 * 2.5 * uRear.Diameter - v1 * uRear.Diameter);
            //上横
            vertices.Add(right + v2 * 2.5 * uRear.Diameter - v1 * uRear.Diameter);

            // Inner corners use clockwise bulges of -π/2 between points 1.5D apart on each axis.
            // They share the outer arcs' centres, so the radius is 1.5D and the bar keeps width D
            // round the bend.
            vertices.Add(new DxfLwPolylineVertex(right + v2 * 2.5 * uRear.Diameter - v1 * uRear.Diameter, DxfVertex2D.GetBulgeFromIncludedAngle(-halfpi)));


            vertices.Add(right - v1 * 2.5 * uRear.Diameter + v2 * uRear.Diameter);
            vertices.Add(left + v1 * 2.5 * uRear.Diameter + v2 * uRear.Diameter);

            //左上半弧
            vertices.Add(new DxfLwPolylineVertex(left + v1 * 2.5 * uRear.Diameter + v2 * uRear.Diameter, DxfVertex2D.GetBulgeFromIncludedAngle(-halfpi)));
            vertices.Add(left + v2 * 2.5 * uRear.Diameter + v1 * uRear.Diameter);
            vertices.Add(leftToUp - v2 * 2.5 * uRear.Diameter + v1 * uRear.Diameter);
            // The start hook mirrors the end hook from the inner face. It sweeps by the negative
            // angle, offsets by Radius - D/2, runs Length along -normal2, steps D along normalv
            // and returns. The final bulge of the angle curves the closing segment back to the
            // outer leg top.
            if (uRear.StartHook != null && uRear.StartHook.Angle != 0)
            {
                double angle = uRear.StartHook.Angle / 180 * Math.PI;
                Vector2D normalv = Vector2D.FromAngle(angle - Math.PI / 2);
                Vector2D normal2 = Vector2D.FromAngle(normalv.GetAngle() + Math.PI / 2);
                vertices.Add(new DxfLwPolylineVertex(leftToUp - v2 * 2.5 * uRear.Diameter + v1 * uRear.Diameter, DxfVertex2D.GetBulgeFromIncludedAngle(-angle)));
                Point2D ltu = leftToUp - v2 * 2.5 * uRear.Diameter + v1 * uRear.Diameter;
                ltu += new Vector2D(uRear.StartHook.Radius - uRear.Diameter / 2d, 0) + normalv * (uRear.StartHook.Radius - uRear.Diameter / 2d);
                vertices.Add(ltu);
                ltu -= normal2 * uRear.StartHook.Length;
                vertices.Add(ltu);
                ltu += normalv * uRear.Diameter;
                vertices.Add(ltu);

                ltu += normal2 * uRear.StartHook.Length;
                vertices.Add(ltu);
                vertices.Add(new DxfLwPolylineVertex(ltu, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            }
            poly.Vertices.AddRange(vertices);
            poly.Closed = true;
            block.Entities.Add(poly);
            return block;
        }
    }
}
