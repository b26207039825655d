/*
 * Builds DXF blocks that outline a ComplexShapeRebar in front, beam-front, top and side views, and
 * also gives a weight figure and a count of distinct segment heights. Most drawing methods read
 * the bar's RebarLines, turn their feet coordinates into millimetres and offset them by half a
 * diameter to get the bar's two edges. They then join everything into one closed polyline in this
 * order: the start hook, one edge forward, the end hook, then the other edge reversed. Hooks are
 * traced with bulged vertices: in DXF a vertex's bulge turns the segment to the next vertex into
 * an arc, and a negative bulge runs clockwise. Group sorts bars by their hook combination, and
 * both beam-front methods use it to choose the x offset of the outline's outermost points.
 * GetBlockName names the block DrawFront creates, while the other drawing methods take their block
 * name from the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using Line = Autodesk.Revit.DB.Line;
using Point = Autodesk.Revit.DB.Point;

namespace solraLor.XB.App.Drawing
{
    public static class ComplexRebarExtensions
    {
        /// <summary>
        /// Joins name, diameter, length, both hook angles and location with hyphens. A null hook
        /// formats as an empty segment, so a bar without a start hook shows two hyphens in a row
        /// between its length and its end-hook angle.
        /// </summary>
        public static string GetBlockName(this ComplexShapeRebar complexShapeRebar)
        {
            return
                string.Format("{0}-{1}-{2}-{3}-{4}-{5}", complexShapeRebar.Name,
                    complexShapeRebar.Diameter,
                    complexShapeRebar.Length,
                    complexShapeRebar.StartHook?.Angle, complexShapeRebar.EndHook?.Angle,
                    complexShapeRebar.Location);
        }

        public static DxfBlock DrawFront(this ComplexShapeRebar complexShapeRebar)
        {
            var dxfBlock = new DxfBlock(complexShapeRebar.GetBlockName() + "-Front");
            // Starts from a rectangle centred on the origin, with the bar's Z span as its length
            // and one diameter as its height. Index 0 is top-right, 1 is bottom-right, 2 is
            // bottom-left and 3 is top-left.
            var vertices = Vertices(complexShapeRebar);
            var dxfLwPolyline = new DxfLwPolyline
            {
                Closed = true
            };
            // The start hook belongs to the left end (corners 2 and 3). A null hook, or one with
            // angle 0, leaves a square end.
            if (complexShapeRebar.StartHook != null && complexShapeRebar.StartHook.Angle != 0)
            {
                double angle = complexShapeRebar.StartHook.Angle / 180 * Math.PI;
                // Moving both left corners inward by bend radius plus half a diameter puts the
                // outer face of the hook leg on the bar's original left end. Example at 90°:
                // radial is (-1,0) and tail is (0,1). The inner arc runs from (-L/2+R+d/2, d/2) to
                // (-L/2+d, R). The leg rises by Length, steps left by d to x = -L/2 and drops back
                // to (-L/2, R). The outer arc then returns to (-L/2+R+d/2, -d/2). Both arcs centre
                // on (-L/2+R+d/2, R), with radii R-d/2 and R+d/2.
                vertices[2] += new Vector2D((complexShapeRebar.StartHook.Radius + complexShapeRebar.Diameter / 2.0),
                    0);
                vertices[3] += new Vector2D((complexShapeRebar.StartHook.Radius + complexShapeRebar.Diameter / 2.0),
                    0);
                var hookVertices = new DxfLwPolyline.VertexCollection();
                Point2D point = vertices[3];
                // radial points from the bend centre toward the leg. tail runs along the leg, a
                // quarter turn clockwise from radial.
                var radial = Vector2D.FromAngle(Math.PI * 3 / 2 - angle);
                var tail = Vector2D.FromAngle(radial.GetAngle() - Math.PI / 2);
                // Inner arc, clockwise through the hook angle, starting at the shifted top-left
                // corner.
                var arcStart =
                    new DxfLwPolyline.Vertex(vertices[3],
                        DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(arcStart);
                // The first term lifts the top-left corner straight up to the bend centre. The
                // second goes out from there along radial by the inner radius R-d/2, reaching the
                // end of the inner arc.
                point += new Vector2D(0,
                                        complexShapeRebar.StartHook.Radius - complexShapeRebar.Diameter / 2.0) +
                                    radial *
                                    (complexShapeRebar.StartHook.Radius - complexShapeRebar.Diameter / 2.0);
                hookVertices.Add(point);
                point += tail * complexShapeRebar.StartHook.Length;
                hookVertices.Add(point);
                // One diameter along radial crosses the leg to its outer face.
                point += radial * complexShapeRebar.Diameter;
                hookVertices.Add(point);
                point -= tail * complexShapeRebar.StartHook.Length;
                // The outer arc runs counterclockwise back to the shifted bottom-left corner,
                // which closes the hook onto the bar's lower edge.
                var returnArc = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(returnArc);
                hookVertices.Add(vertices[2]);
                dxfLwPolyline.Vertices.AddRange(hookVertices);
            }
            else
            {
                // With no start hook, the left end is a straight edge from top-left down to
                // bottom-left.
                dxfLwPolyline.Vertices.Add(vertices[3]);
                dxfLwPolyline.Vertices.Add(vertices[2]);
            }

            if (complexShapeRebar.EndHook != null && complexShapeRebar.EndHook.Angle != 0)
            {
                double angle = complexShapeRebar.EndHook.Angle / 180 * Math.PI;
                // This mirrors the start hook on the right end, with the corners pulled left.
                // Example at 90°: radial is (1,0) and tail is (0,1). The outer arc goes
                // counterclockwise from (L/2-R-d/2, -d/2) to (L/2, R). The leg rises by Length,
                // steps left by d and comes down to (L/2-d, R). The inner arc then goes clockwise
                // to (L/2-R-d/2, d/2). Both arcs share the centre (L/2-R-d/2, R).
                vertices[0] -= new Vector2D((complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter / 2.0), 0);
                vertices[1] -= new Vector2D((complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter / 2.0), 0);
                var hookVertices = new DxfLwPolyline.VertexCollection();
                Point2D point = vertices[1];
                var radial = Vector2D.FromAngle(angle - Math.PI / 2);
                var tail = Vector2D.FromAngle(radial.GetAngle() + Math.PI / 2);
                var arcStart = new DxfLwPolyline.Vertex(vertices[1],
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(arcStart);
                // Unlike the start hook, this begins from the bottom corner. The first term rises
                // to the bend centre and the second goes out by the outer radius R+d/2.
                point += new Vector2D(0,
                                        complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter / 2.0) +
                                    radial * (complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter / 2.0);
                hookVertices.Add(point);
                point += tail * complexShapeRebar.EndHook.Length;
                hookVertices.Add(point);
                point -= radial * complexShapeRebar.Diameter;
                hookVertices.Add(point);
                point -= tail * complexShapeRebar.EndHook.Length;
                var returnArc = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(returnArc);
                hookVertices.Add(vertices[0]);
                dxfLwPolyline.Vertices.AddRange(hookVertices);
            }
            else
            {
                // The order is bottom-right, then top-right. The closed polyline's last segment
                // runs from top-right back to top-left, where the outline began.
                dxfLwPolyline.Vertices.Add(vertices[1]);
                dxfLwPolyline.Vertices.Add(vertices[0]);
            }

            dxfBlock.Entities.Add(dxfLwPolyline);
            return dxfBlock;
        }

        /// <summary>
        /// Draws the bar's cross-section: a circle of radius d/2 at the block origin. Lines and
        /// hooks play no part in it.
        /// </summary>
        public static DxfBlock DrawSide(this ComplexShapeRebar complexShapeRebar, string name)
        {
            var dxfBlock = new DxfBlock(name);
            var dxfCircle = new DxfCircle(Point2D.Zero, complexShapeRebar.Diameter / 2.0);
            dxfBlock.Entities.Add(dxfCircle);
            return dxfBlock;
        }

        /// <summary>
        /// The length runs from the smallest start-point Z to the largest end-point Z, so only
        /// vertical extent counts. Example: length 3000 and d 20 give corners (1500,10),
        /// (1500,-10), (-1500,-10) and (-1500,10). On an empty RebarLines, LINQ Min throws
        /// InvalidOperationException.
        /// </summary>
        private static Point2D[] Vertices(ComplexShapeRebar complexShapeRebar)
        {
            var xAxis = new Vector2D(1, 0);
            var yAxis = new Vector2D(0, 1);
            xAxis.Normalize();
            yAxis.Normalize();
            var minZ = complexShapeRebar.RebarLines.Min(a => a.GetEndPoint(0).Z);
            var maxZ = complexShapeRebar.RebarLines.Max(a => a.GetEndPoint(1).Z);
            var length = (maxZ - minZ).FeetToMm();

            var vertices = new Point2D[4];
            vertices[0] = Point2D.Zero + xAxis * length / 2 + yAxis * complexShapeRebar.Diameter / 2;
            vertices[1] = Point2D.Zero + xAxis * length / 2 - yAxis * complexShapeRebar.Diameter / 2;
            vertices[2] = Point2D.Zero - xAxis * length / 2 - yAxis * complexShapeRebar.Diameter / 2;
            vertices[3] = Point2D.Zero - xAxis * length / 2 + yAxis * complexShapeRebar.Diameter / 2;
            return vertices;
        }

        /// <summary>
        /// Outlines a bent bar in the XZ plane, with leftLength subtracted from every x. A block
        /// name containing "OutFront" keeps the end offset and swaps which hook is drawn at each
        /// end.
        /// </summary>
        public static DxfBlock DrawBeamBottomRebarFront(this ComplexShapeRebar complexShapeRebar, string dxfBlockName,
            int leftLength)
        {
            var blockRes = new DxfBlock(dxfBlockName);

            var x_dir = new Vector2D(1, 0);
            var y_dir = new Vector2D(0, 1);
            x_dir.Normalize();
            y_dir.Normalize();
            var polyLineRes = new DxfLwPolyline
            {
                Closed = true
            };
            var diameter = complexShapeRebar.Diameter;
            var points_A = new List<Point2D>();
            var points_B = new List<Point2D>();

            var frontBeamRebarLines = new List<Line>();
            var backBeamRebarLines = new List<Line>();
            var rebarLines = complexShapeRebar.RebarLines;
            var leftLen = rebarLines.First().Length.FeetToMm();
            var rightLen = rebarLines.Last().Length.FeetToMm();
            // By default this is first segment length minus last segment length, in millimetres.
            // When Group is 1 (exactly one hook), it becomes 3d, for example 60 for d 20. Outside
            // "OutFront" blocks it is forced to 0. It only moves the x of the first and last
            // points of each edge.
            double offSet = leftLen - rightLen;
            if (Group(complexShapeRebar) == 1)
            {
                //水平钢筋且一头有钩
                offSet = 2.5 * complexShapeRebar.Diameter + complexShapeRebar.Diameter / 2;
            }

            if (!dxfBlockName.Contains("OutFront"))
            {
                offSet = 0;
            }

            // Each segment is flattened onto Y=0 and offset both ways by half a diameter. dir is
            // Direction × (−Y), which stays in the XZ plane. For a segment running along +X, dir
            // is (0,0,−1), so front lines lie below the centreline and back lines above it.
            for (var i = 0; i < rebarLines.Count; i++)
            {
                var curLine = rebarLines[i];
                var start = new XYZ(curLine.GetEndPoint(0).X, 0, curLine.GetEndPoint(0).Z);
                var end = new XYZ(curLine.GetEndPoint(1).X, 0, curLine.GetEndPoint(1).Z);
                curLine = Line.CreateBound(start, end);
                var dir = curLine.Direction.CrossProduct(-XYZ.BasisY);
                var point00 = start.Add(dir * diameter.MmToFeet() / 2);
                var point01 = end.Add(dir * diameter.MmToFeet() / 2);
                var point10 = start.Add(-dir * diameter.MmToFeet() / 2);
                var point11 = end.Add(-dir * diameter.MmToFeet() / 2);

                frontBeamRebarLines.Add(Line.CreateBound(point00, point01));
                backBeamRebarLines.Add(Line.CreateBound(point10, point11));
            }


            points_A.Add(new Point2D(frontBeamRebarLines.First().GetEndPoint(0).X.FeetToMm() - leftLength + offSet,
                frontBeamRebarLines.First().GetEndPoint(0).Z.FeetToMm()));
            // Each inner vertex is where neighbouring offset edges meet. Both edges are first
            // lengthened by one diameter at each end, so edges that stop short of each other on
            // the outside of a bend still cross. When GetIntersectPoint returns null, the end of
            // the earlier, unlengthened edge is used.
            for (var j = 0; j < frontBeamRebarLines.Count - 1; j++)
            {
                var pre = frontBeamRebarLines[j];
                var next = frontBeamRebarLines[j + 1];
                pre = Line.CreateBound(pre.GetEndPoint(0).Add(-pre.Direction * diameter.MmToFeet()),
                    pre.GetEndPoint(1).Add(pre.Direction * diameter.MmToFeet()));
                next = Line.CreateBound(next.GetEndPoint(0).Add(-next.Direction * diameter.MmToFeet()),
                    next.GetEndPoint(1).Add(next.Direction * diameter.MmToFeet()));
                var p = new Point2D(frontBeamRebarLines[j].GetEndPoint(1).X.FeetToMm() - leftLength,
                    frontBeamRebarLines[j].GetEndPoint(1).Z.FeetToMm());
                var xyz = pre.GetIntersectPoint(next);

                if (xyz != null)
                {
                    p = new Point2D(xyz.X.FeetToMm() - leftLength, xyz.Z.FeetToMm());
                }

                points_A.Add(p);
            }

            points_A.Add(new Point2D(frontBeamRebarLines.Last().GetEndPoint(1).X.FeetToMm() - leftLength + offSet,
                frontBeamRebarLines.Last().GetEndPoint(1).Z.FeetToMm()));

            // Same construction for the other edge, offset to the opposite side.
            points_B.Add(new Point2D(backBeamRebarLines.First().GetEndPoint(0).X.FeetToMm() - leftLength + offSet,
                backBeamRebarLines.First().GetEndPoint(0).Z.FeetToMm()));
            for (var j = 0; j < backBeamRebarLines.Count - 1; j++)
            {
                var pre = backBeamRebarLines[j];
                var next = backBeamRebarLines[j + 1];
                pre = Line.CreateBound(pre.GetEndPoint(0).Add(-pre.Direction * diameter.MmToFeet()),
                    pre.GetEndPoint(1).Add(pre.Direction * diameter.MmToFeet()));
                next = Line.CreateBound(next.GetEndPoint(0).Add(-next.Direction * diameter.MmToFeet()),
                    next.GetEndPoint(1).Add(next.Direction * diameter.MmToFeet()));
                var p = new Point2D(backBeamRebarLines[j].GetEndPoint(1).X.FeetToMm() - leftLength,
                    backBeamRebarLines[j].GetEndPoint(1).Z.FeetToMm());
                var xyz2 = pre.GetIntersectPoint(next);
                if (xyz2 != null)
                {
                    p = new Point2D(xyz2.X.FeetToMm() - leftLength, xyz2.Z.FeetToMm());
                }

                points_B.Add(p);
            }

            points_B.Add(new Point2D(backBeamRebarLines.Last().GetEndPoint(1).X.FeetToMm() - leftLength + offSet,
                backBeamRebarLines.Last().GetEndPoint(1).Z.FeetToMm()));


            // The hooks attach to whichever edge starts lower, meaning the smaller Y of its first
            // point. On a tie, points_A is used.
            var pA = points_A.First();
            var pB = points_A.Last();

            if (pA.Y.CompareTo(points_B.First().Y) > 0)
            {
                pA = points_B.First();
                pB = points_B.Last();
            }

            var startHook = complexShapeRebar.StartHook;
            var endHook = complexShapeRebar.EndHook;
            // In "OutFront" blocks the bar's end hook is drawn at the left and its start hook at
            // the right.
            if (dxfBlockName.Contains("OutFront"))
            {
                var tempHook = startHook;
                startHook = endHook;
                endHook = tempHook;
            }

            // Example at 90°: radial is (-1,0) and tail is (0,1). The first vertex lies at
            // pA+(-(R+d), R+d). The leg rises by Length, steps right by d and comes back down.
            // Example at -90°: radial is (1,0) and tail is (0,-1). The first vertex lies at
            // pA+(-R, -R). The leg drops by Length, steps left by d and climbs back.
            if (startHook != null && startHook.Angle != 0)

            {
                var angle = startHook.Angle / 180 * Math.PI;
                var hookVertices = new DxfLwPolyline.VertexCollection();
                var p = pA;
                var radial = Vector2D.FromAngle(Math.PI * 3 / 2 - angle);
                var tail = Vector2D.FromAngle(radial.GetAngle() - Math.PI / 2);
                var arcStart =
                    new DxfLwPolyline.Vertex(pA,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(arcStart);
                if (angle < 0)
                {
                    p -= new Vector2D(0, startHook.Radius) +
                         radial * startHook.Radius;
                    hookVertices.Add(p);
                    // Subtracting -tail moves forward along tail, so the leg runs in the tail
                    // direction.
                    p -= -tail * startHook.Length;
                    hookVertices.Add(p);
                    p -= radial * complexShapeRebar.Diameter;
                    hookVertices.Add(p);
                    p -= tail * startHook.Length;
                }
                else
                {
                    p += new Vector2D(0, startHook.Radius + complexShapeRebar.Diameter) +
                         radial * (startHook.Radius + complexShapeRebar.Diameter);
                    hookVertices.Add(p);
                    p += tail * startHook.Length;
                    hookVertices.Add(p);
                    p -= radial * complexShapeRebar.Diameter;
                    hookVertices.Add(p);
                    p -= tail * startHook.Length;
                }

                // The closing arc's next vertex is the first point of points_B, so the hook joins
                // that edge.
                var returnArc = new DxfLwPolyline.Vertex(p,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(returnArc);
                polyLineRes.Vertices.AddRange(hookVertices);
            }

            foreach (var p in points_B)
            {
                polyLineRes.Vertices.Add(p);
            }


            if (endHook != null && endHook.Angle != 0)
            {
                var angle = endHook.Angle / 180 * Math.PI;
                var hookVertices = new DxfLwPolyline.VertexCollection();
                // The end hook is anchored one diameter above pB. Example at 90°: radial is (1,0)
                // and tail is (0,1), and the first vertex lies at pB+(R, d+R).
                Point2D point = pB + y_dir * complexShapeRebar.Diameter;
                var radial = Vector2D.FromAngle(angle - Math.PI / 2);
                var tail = Vector2D.FromAngle(radial.GetAngle() + Math.PI / 2);
                var arcStart = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(arcStart);
                if (angle < 0)
                {
                    point -= new Vector2D(0,
                                                endHook.Radius + complexShapeRebar.Diameter) +
                                            radial * (endHook.Radius + complexShapeRebar.Diameter);
                    hookVertices.Add(point);
                    point += tail * endHook.Length;
                    hookVertices.Add(point);
                    point += radial * complexShapeRebar.Diameter;
                    hookVertices.Add(point);
                    point -= tail * endHook.Length;
                }
                else
                {
                    point += new Vector2D(0,
                                                endHook.Radius) +
                                            radial * endHook.Radius;
                    hookVertices.Add(point);
                    point += tail * endHook.Length;
                    hookVertices.Add(point);
                    point += radial * complexShapeRebar.Diameter;
                    hookVertices.Add(point);
                    point -= tail * endHook.Length;
                }

                var returnArc = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(returnArc);
                polyLineRes.Vertices.AddRange(hookVertices);
            }

            // Walking points_A backwards returns to the start side, and the closed polyline joins
            // the last point to the first.
            points_A.Reverse();
            foreach (var p in points_A)
            {
                polyLineRes.Vertices.Add(p);
            }


            blockRes.Entities.Add(polyLineRes);
            return blockRes;
        }

        /// <summary>
        /// Outlines the bar without corner intersections. The lower edge is every segment endpoint
        /// shifted down by d/2, and the upper edge is that edge one diameter higher. Unlike the
        /// beam-front method, offSet here is never reset by the block name.
        /// </summary>
        public static DxfBlock DrawBeamBottomRebarOutFront(this ComplexShapeRebar complexShapeRebar, string dxfBlockName,
            int leftLength)
        {
            var blockRes = new DxfBlock(dxfBlockName);

            var x_dir = new Vector2D(1, 0);
            var y_dir = new Vector2D(0, 1);
            x_dir.Normalize();
            y_dir.Normalize();
            var polyLineRes = new DxfLwPolyline
            {
                Closed = true
            };
            var diameter = complexShapeRebar.Diameter;
            var points = new List<Point2D>();

            var leftLen = complexShapeRebar.RebarLines.First().Length.FeetToMm();
            var rightLen = complexShapeRebar.RebarLines.Last().Length.FeetToMm();
            double offSet = leftLen - rightLen;
            if (Group(complexShapeRebar) == 1)
            {
                //水平钢筋且一头有钩
                offSet = 2.5 * complexShapeRebar.Diameter + complexShapeRebar.Diameter / 2;
            }

            // offSet moves only the x of the first segment's start and the last segment's end.
            // Every segment adds both of its endpoints.
            for (var i = 0; i < complexShapeRebar.RebarLines.Count; i++)
            {
                var curLine = complexShapeRebar.RebarLines[i];
                var p_a = new Point2D(curLine.GetEndPoint(0).X.FeetToMm() - leftLength,
                    curLine.GetEndPoint(0).Z.FeetToMm() - complexShapeRebar.Diameter / 2.0);
                var p_b = new Point2D(curLine.GetEndPoint(1).X.FeetToMm() - leftLength,
                    curLine.GetEndPoint(1).Z.FeetToMm() - complexShapeRebar.Diameter / 2.0);
                if (i == 0)
                {
                    p_a = new Point2D(curLine.GetEndPoint(0).X.FeetToMm() - leftLength + offSet,
                        curLine.GetEndPoint(0).Z.FeetToMm() - complexShapeRebar.Diameter / 2.0);
                }
                else if (i == complexShapeRebar.RebarLines.Count - 1)
                {
                    p_b = new Point2D(curLine.GetEndPoint(1).X.FeetToMm() - leftLength + offSet,
                        curLine.GetEndPoint(1).Z.FeetToMm() - complexShapeRebar.Diameter / 2.0);
                }

                points.Add(p_a);
                points.Add(p_b);
            }


            // A null hook reads as angle 0. The checks below therefore skip a hook that is null or
            // has angle 0.
            var startBend = complexShapeRebar.StartHook?.Angle ?? 0;
            var endBend = complexShapeRebar.EndHook?.Angle ?? 0;
            // Because the view is mirrored, the left-hand hook takes its angle, radius and length
            // from EndHook.
            if (complexShapeRebar.EndHook != null && endBend != 0)
            {
                // The left hook starts from the lower edge's first point, built as the start hook
                // is in the beam-front method. Example at 90°: the first vertex lies at that point
                // plus (-(R+d), R+d).
                var angle = endBend / 180 * Math.PI;
                var hookVertices = new DxfLwPolyline.VertexCollection();
                var p = points.First();
                var radial = Vector2D.FromAngle(Math.PI * 3 / 2 - angle);
                var tail = Vector2D.FromAngle(radial.GetAngle() - Math.PI / 2);
                var arcStart =
                    new DxfLwPolyline.Vertex(p,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(arcStart);
                if (angle < 0)
                {
                    p -= new Vector2D(0, complexShapeRebar.EndHook.Radius) +
                         radial * complexShapeRebar.EndHook.Radius;
                    hookVertices.Add(p);
                    p -= -tail * complexShapeRebar.EndHook.Length;
                    hookVertices.Add(p);
                    p -= radial * complexShapeRebar.Diameter;
                    hookVertices.Add(p);
                    p -= tail * complexShapeRebar.EndHook.Length;
                }
                else
                {
                    p += new Vector2D(0, complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter) +
                         radial * (complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter);
                    hookVertices.Add(p);
                    p += tail * complexShapeRebar.EndHook.Length;
                    hookVertices.Add(p);
                    p -= radial * complexShapeRebar.Diameter;
                    hookVertices.Add(p);
                    p -= tail * complexShapeRebar.EndHook.Length;
                }

                var returnArc = new DxfLwPolyline.Vertex(p,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(returnArc);
                polyLineRes.Vertices.AddRange(hookVertices);
            }

            // The upper edge runs forward, and the left hook's closing arc connects to its first
            // point.
            foreach (var p in points)
            {
                var pp = p + y_dir * complexShapeRebar.Diameter;
                polyLineRes.Vertices.Add(pp);
            }


            // The right-hand hook uses StartHook's angle, radius and length, mirroring the
            // left-hand hook.
            if (complexShapeRebar.StartHook != null && startBend != 0)
            {
                var angle = startBend / 180 * Math.PI;
                var hookVertices = new DxfLwPolyline.VertexCollection();
                // The right hook starts from the upper edge's last point. Example at 90°: radial
                // is (1,0) and tail is (0,1), and the first vertex lies R right of and R above
                // that point.
                var pp = points.Last() + y_dir * complexShapeRebar.Diameter;
                Point2D point = pp;
                var radial = Vector2D.FromAngle(angle - Math.PI / 2);
                var tail = Vector2D.FromAngle(radial.GetAngle() + Math.PI / 2);
                var arcStart = new DxfLwPolyline.Vertex(pp,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(arcStart);
                if (angle < 0)
                {
                    point -= new Vector2D(0,
                                                complexShapeRebar.StartHook.Radius + complexShapeRebar.Diameter) +
                                            radial *
                                            (complexShapeRebar.StartHook.Radius + complexShapeRebar.Diameter);
                    hookVertices.Add(point);
                    point += tail * complexShapeRebar.StartHook.Length;
                    hookVertices.Add(point);
                    point += radial * complexShapeRebar.Diameter;
                    hookVertices.Add(point);
                    point -= tail * complexShapeRebar.StartHook.Length;
                }
                else
                {
                    point += new Vector2D(0,
                                                complexShapeRebar.StartHook.Radius) +
                                            radial * complexShapeRebar.StartHook.Radius;
                    hookVertices.Add(point);
                    point += tail * complexShapeRebar.StartHook.Length;
                    hookVertices.Add(point);
                    point += radial * complexShapeRebar.Diameter;
                    hookVertices.Add(point);
                    point -= tail * complexShapeRebar.StartHook.Length;
                }

                var returnArc = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(returnArc);
                polyLineRes.Vertices.AddRange(hookVertices);
            }

            // The lower edge is walked backwards to return to the left hook's starting point.
            points.Reverse();
            foreach (var p in points)
            {
                polyLineRes.Vertices.Add(p);
            }


            blockRes.Entities.Add(polyLineRes);
            return blockRes;
        }

        /// <summary>
        /// A hook counts as absent when it is null or its angle is 0. The result is 0 for no hooks
        /// and 1 for exactly one. It is 3 when both hooks exist with opposite signs (for example 90
        /// and -90), and 2 when both share a sign.
        /// </summary>
        public static int Group(this ComplexShapeRebar complexShapeRebar)
        {
            var noStartHook = complexShapeRebar.StartHook == null;
            if (!noStartHook)
            {
                noStartHook = complexShapeRebar.StartHook.Angle == 0;
            }

            var noEndHook = complexShapeRebar.EndHook == null;
            if (!noEndHook)
            {
                noEndHook = complexShapeRebar.EndHook.Angle == 0;
            }

            if (noStartHook && noEndHook)
            {
                return 0;
            }

            if (noStartHook || noEndHook)
            {
                return 1;
            }

            // Both angles are non-zero by this point, so the test asks whether exactly one of them
            // is negative.
            if (complexShapeRebar.StartHook.Angle > 0 && complexShapeRebar.EndHook.Angle < 0 ||
                complexShapeRebar.StartHook.Angle < 0 && complexShapeRebar.EndHook.Angle > 0)
            {
                return 3;
            }

            return 2;
        }

        /// <summary>
        /// Plan view in the XY plane: hooks appear as semicircular caps and every x is shifted by
        /// the wall's LeftSideLength.
        /// </summary>
        public static DxfBlock DrawTop(this ComplexShapeRebar complexShapeRebar, string name, PCQTWall pcQTWall)
        {
            int leftLength = pcQTWall.LeftSideLength;
            var dxfBlock = new DxfBlock(name);
            var xAxis = new Vector2D(1, 0);
            var yAxis = new Vector2D(0, 1);
            xAxis.Normalize();
            yAxis.Normalize();
            var dxfLwPolyline = new DxfLwPolyline {Closed = true};

            var vertices = new List<Point2D>();
            for (var i = 0; i < complexShapeRebar.RebarLines.Count; i++)
            {
                var curLine = complexShapeRebar.RebarLines[i];
                Point2D start = new Point2D(curLine.GetEndPoint(0).X.FeetToMm(), curLine.GetEndPoint(0).Y.FeetToMm());
                Point2D end = new Point2D(curLine.GetEndPoint(1).X.FeetToMm(), curLine.GetEndPoint(1).Y.FeetToMm());

                // The first segment's start moves back by 2.5d when a start hook exists. The −d/2
                // and +d/2 cancel, so with d 20 and x 100 the start lands at 50 before leftLength
                // is taken off. The last segment's end moves forward by 2.5d in the same way.
                if (i == 0)
                {
                    double iOffsetX = 0;
                    if (complexShapeRebar.StartHook != null && complexShapeRebar.StartHook.Angle != 0)

                    {
                        iOffsetX = 2.5 * complexShapeRebar.Diameter;
                    }

                    start = new Point2D(curLine.GetEndPoint(0).X.FeetToMm() - complexShapeRebar.Diameter / 2.0 - iOffsetX,
                        curLine.GetEndPoint(0).Y.FeetToMm());
                    start.X += complexShapeRebar.Diameter / 2;
                }
                else if (i == complexShapeRebar.RebarLines.Count - 1)
                {
                    double iOffsetX = 0;
                    if (complexShapeRebar.EndHook != null && complexShapeRebar.EndHook.Angle != 0)

                    {
                        iOffsetX = 2.5 * complexShapeRebar.Diameter;
                    }

                    end = new Point2D(curLine.GetEndPoint(1).X.FeetToMm() + complexShapeRebar.Diameter / 2.0 + iOffsetX,
                        curLine.GetEndPoint(1).Y.FeetToMm());
                    end.X -= complexShapeRebar.Diameter / 2;
                }

                start.X -= leftLength;
                end.X -= leftLength;
                // Whichever side of the wall's mid-width Location.Y falls on, both points drop by
                // d/2, so the stored list is the lower edge.
                if (complexShapeRebar.Location.Y.FeetToMm() < pcQTWall.Width / 2)
                {
                    start.Y -= complexShapeRebar.Diameter / 2.0;
                    end.Y -= complexShapeRebar.Diameter / 2.0;
                }

                else
                {
                    start.Y -= complexShapeRebar.Diameter / 2.0;
                    end.Y -= complexShapeRebar.Diameter / 2.0;
                }

                vertices.Add(start);
                vertices.Add(end);
            }

            // The −π bulge draws a clockwise half circle of diameter d. It runs from the first
            // lower vertex to the point one diameter above it, bulging toward −x, outward at the
            // start.
            if (complexShapeRebar.StartHook != null && complexShapeRebar.StartHook.Angle != 0)
            {
                var hookVertices = new DxfLwPolyline.VertexCollection();
                var point = vertices.First();
                var arcStart = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI));
                hookVertices.Add(arcStart);
                point += yAxis * complexShapeRebar.Diameter;
                hookVertices.Add(point);

                dxfLwPolyline.Vertices.AddRange(hookVertices);
            }

            // The upper edge is the lower edge moved up by one diameter.
            foreach (var p in vertices)
            {
                var p1 = p + yAxis * complexShapeRebar.Diameter;
                dxfLwPolyline.Vertices.Add(p1);
            }


            // A clockwise half circle from the last upper vertex down to the last lower vertex
            // bulges toward +x, outward at the end.
            if (complexShapeRebar.EndHook != null && complexShapeRebar.EndHook.Angle != 0)
            {
                var hookVertices = new DxfLwPolyline.VertexCollection();
                var point = vertices.Last() + yAxis * complexShapeRebar.Diameter;
                var arcStart = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI));
                hookVertices.Add(arcStart);
                hookVertices.Add(vertices.Last());
                dxfLwPolyline.Vertices.AddRange(hookVertices);
            }

            // The lower edge is walked backwards to close the outline at the first vertex.
            vertices.Reverse();
            foreach (var p in vertices)
            {
                dxfLwPolyline.Vertices.Add(p);
            }

            dxfBlock.Entities.Add(dxfLwPolyline);
            return dxfBlock;
        }

        /// <summary>
        /// Side view with Y horizontal and Z vertical. The stored edge lies at Y − d/2, and the
        /// other edge is one diameter further along x.
        /// </summary>
        public static DxfBlock DrawVerticalRebarSide(this ComplexShapeRebar complexShapeRebar, string dxfBlockName)
        {
            var blockRes = new DxfBlock(dxfBlockName);
            var x_dir = new Vector2D(1, 0);
            var y_dir = new Vector2D(0, 1);
            x_dir.Normalize();
            y_dir.Normalize();
            var polyLineRes = new DxfLwPolyline
            {
                Closed = true
            };
            var vertices = new List<Point2D>();
            foreach (var curLine in complexShapeRebar.RebarLines)
            {
                var p_a = new Point2D(curLine.GetEndPoint(0).Y.FeetToMm() - complexShapeRebar.Diameter / 2.0,
                    curLine.GetEndPoint(0).Z.FeetToMm());
                var p_b = new Point2D(curLine.GetEndPoint(1).Y.FeetToMm() - complexShapeRebar.Diameter / 2.0,
                    curLine.GetEndPoint(1).Z.FeetToMm());
                vertices.Add(p_a);
                vertices.Add(p_b);
            }

            if (complexShapeRebar.StartHook != null && complexShapeRebar.StartHook.Angle != 0)
            {
                // Example at 90°: radial is (-1,0) and tail is (0,1). The first vertex lies at the
                // first point plus (-(R+d/2), R+d/2). The leg then rises by Length, steps right by
                // d and comes back down.
                var angle = complexShapeRebar.StartHook.Angle / 180 * Math.PI;
                var hookVertices = new DxfLwPolyline.VertexCollection();
                var p = vertices.First();
                var radial = Vector2D.FromAngle(Math.PI * 3 / 2 - angle);
                var tail = Vector2D.FromAngle(radial.GetAngle() - Math.PI / 2);
                var arcStart =
                    new DxfLwPolyline.Vertex(p,
                        DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(arcStart);
                if (angle < 0)
                {
                    p -= new Vector2D(0, complexShapeRebar.StartHook.Radius - complexShapeRebar.Diameter / 2.0) +
                         radial * (complexShapeRebar.StartHook.Radius - complexShapeRebar.Diameter / 2.0);
                    hookVertices.Add(p);
                    p += tail * complexShapeRebar.StartHook.Length;
                    hookVertices.Add(p);
                    p -= radial * complexShapeRebar.Diameter;
                    hookVertices.Add(p);
                    p -= tail * complexShapeRebar.StartHook.Length;
                }
                else
                {
                    p += new Vector2D(0, complexShapeRebar.StartHook.Radius + complexShapeRebar.Diameter / 2.0) +
                         radial * (complexShapeRebar.StartHook.Radius + complexShapeRebar.Diameter / 2.0);
                    hookVertices.Add(p);
                    p += tail * complexShapeRebar.StartHook.Length;
                    hookVertices.Add(p);
                    p -= radial * complexShapeRebar.Diameter;
                    hookVertices.Add(p);
                    p -= tail * complexShapeRebar.StartHook.Length;
                }

                var returnArc = new DxfLwPolyline.Vertex(p,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(returnArc);
                polyLineRes.Vertices.AddRange(hookVertices);
            }


            // The second edge runs forward, one diameter in +x from the stored edge.
            foreach (var p in vertices)
            {
                var pp = p + x_dir * complexShapeRebar.Diameter;
                polyLineRes.Vertices.Add(pp);
            }


            if (complexShapeRebar.EndHook != null && complexShapeRebar.EndHook.Angle != 0)
            {
                var angle = complexShapeRebar.EndHook.Angle / 180 * Math.PI;
                var hookVertices = new DxfLwPolyline.VertexCollection();
                // The end hook is anchored one diameter in +y from the last stored vertex. Example
                // at 90°: radial is (1,0) and tail is (0,1), and the first vertex lies at the
                // anchor plus (R−d/2, R−d/2).
                Point2D point = vertices.Last() + y_dir * complexShapeRebar.Diameter;
                var radial = Vector2D.FromAngle(angle - Math.PI / 2);
                var tail = Vector2D.FromAngle(radial.GetAngle() + Math.PI / 2);
                var arcStart = new DxfLwPolyline.Vertex(vertices.Last() + y_dir * complexShapeRebar.Diameter,
                    DxfVertex2D.GetBulgeFromIncludedAngle(angle));
                hookVertices.Add(arcStart);
                if (angle < 0)
                {
                    point -= new Vector2D(0, complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter / 2.0) +
                                            radial *
                                            (complexShapeRebar.EndHook.Radius + complexShapeRebar.Diameter / 2.0);
                    hookVertices.Add(point);
                    point += tail * complexShapeRebar.EndHook.Length;
                    hookVertices.Add(point);
                    point += radial * complexShapeRebar.Diameter;
                    hookVertices.Add(point);
                    point -= tail * complexShapeRebar.EndHook.Length;
                }
                else
                {
                    point += new Vector2D(0, complexShapeRebar.EndHook.Radius - complexShapeRebar.Diameter / 2.0) +
                                            radial *
                                            (complexShapeRebar.EndHook.Radius - complexShapeRebar.Diameter / 2.0);
                    hookVertices.Add(point);
                    point += tail * complexShapeRebar.EndHook.Length;
                    hookVertices.Add(point);
                    point += radial * complexShapeRebar.Diameter;
                    hookVertices.Add(point);
                    point -= tail * complexShapeRebar.EndHook.Length;
                }

                var returnArc = new DxfLwPolyline.Vertex(point,
                    DxfVertex2D.GetBulgeFromIncludedAngle(-angle));
                hookVertices.Add(returnArc);
                polyLineRes.Vertices.AddRange(hookVertices);
            }

            // The stored edge is walked backwards to close the outline.
            vertices.Reverse();
            foreach (var p in vertices)
            {
                polyLineRes.Vertices.Add(p);
            }

            blockRes.Entities.Add(polyLineRes);
            return blockRes;
        }

        /// <summary>
        /// The table value for the diameter is divided by 1000 and multiplied by the bar Length.
        /// Each hook with a non-zero angle then adds density times (hook length + arc length
        /// π·|A|·R/180 − d − R). Example: hook length 100, A 90, R 40 and d 20 add density × (100 +
        /// 62.83 − 20 − 40) = density × 102.83.
        /// </summary>
        public static double GetQuality(this ComplexShapeRebar complexShapeRebar)
        {
            var density = XBConfig.RebarQuality[complexShapeRebar.Diameter] / 1000.0;
            var quality = density * complexShapeRebar.Length;
            if (complexShapeRebar.StartHook != null && complexShapeRebar.StartHook.Angle != 0)
            {
                quality += density * (complexShapeRebar.StartHook.Length + Math.PI * Math.Abs(complexShapeRebar.StartHook.Angle) *
                                      complexShapeRebar.StartHook.Radius / 180 - complexShapeRebar.Diameter -
                                      complexShapeRebar.StartHook.Radius);
            }

            if (complexShapeRebar.EndHook != null && complexShapeRebar.EndHook.Angle != 0)
            {
                quality += density * (complexShapeRebar.EndHook.Length + Math.PI * Math.Abs(complexShapeRebar.EndHook.Angle) *
                                      complexShapeRebar.EndHook.Radius / 180 - complexShapeRebar.Diameter -
                                      complexShapeRebar.EndHook.Radius);
            }

            return quality;
        }

        /// <summary>
        /// Groups segments by the Z of their centre point and counts the groups, so Z values 0, 0
        /// and 3 give 2. Keys are doubles compared exactly, so centres that differ only by rounding
        /// count as separate heights. An empty RebarLines gives 0.
        /// </summary>
        public static int RebarLineZ(this ComplexShapeRebar complexShapeRebar)
        {
            var dicGroups = from a in complexShapeRebar.RebarLines
                group a by a.CenterPoint().Z;
            return dicGroups.Count();
        }
    }
}
