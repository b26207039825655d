/*
 * Produces CAD blocks and derived values for a straight rebar with an optional hook at each end. A
 * private helper supplies the plain rectangle, centred on the origin with Length along X and
 * Diameter along Y. The top, front and side-with-hook views build on it or on the same half-sizes,
 * replacing an end with arcs and hook legs when that hook's Angle is non-zero. Block names combine
 * GetBlockName with a view suffix. Group classifies the hook configuration, and GetQuality turns
 * the hooked length into a weight through a per-diameter table in XBConfig.
 */
using System;
using WW.Math;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Cad.Model.Configuration;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Drawing.Data;
using WW.Cad.Drawing.Exporting;
using solraLor.XB.DB;

namespace solraLor.XB.App.Drawing
{
    public static class StraightRebarExtensions
    {
        /// <summary>
        /// 获取块名称
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static string GetBlockName(this StraightRebar straightRebar)
        {
            // Hook angles go through ?., so a missing hook leaves an empty segment, e.g.
            // "R-12-1000--90".
            return string.Format("{0}-{1}-{2}-{3}-{4}", straightRebar.Name, straightRebar.Diameter, straightRebar.Length, straightRebar.StartHook?.Angle, straightRebar.EndHook?.Angle);
        }

        /// <summary>
        /// 绘制直筋的俯视图
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static DxfBlock DrawTop(this StraightRebar straightRebar)
        {
            DxfBlock block = new DxfBlock(straightRebar.GetBlockName() + "-Top");
            var polyLine = new DxfLwPolyline();
            // A plain closed rectangle; hooks are not drawn in this view.
            polyLine.Vertices.AddRange(Vertices(straightRebar));
            polyLine.Closed = true;
            block.Entities.Add(polyLine);
            return block;
        }

        /// <summary>
        /// 绘制末端带圆弧的俯视图
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static DxfBlock DrawTopWithArc(this StraightRebar straightRebar)
        {
            DxfBlock block = new DxfBlock(straightRebar.GetBlockName() + "-TopWithArc");
            var polyLine = new DxfLwPolyline();
            var vertices = new DxfLwPolyline.VertexCollection();

            Vector2D X = new Vector2D(1, 0);
            Vector2D Y = new Vector2D(0, 1);

            // A hooked start gets a round cap. The straight edge stops D/2 short of -L/2, and a
            // semicircle of diameter D closes it, so the overall extent stays L.
            if (straightRebar.StartHook.Angle != 0)
            {
                Point2D point = Point2D.Zero - X * (straightRebar.Length / 2.0 - straightRebar.Diameter / 2.0) - Y * straightRebar.Diameter / 2;
                vertices.Add(point);
                // The same point again, now carrying a bulge of -π, so the segment to the next
                // vertex is a clockwise half circle through x = -L/2. Example: L 1000 and D 20 put
                // the cap centre at x = -490 with radius 10.
                vertices.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)));
                point = point + Y * straightRebar.Diameter;
                vertices.Add(point);
            }
            else
            {
                // Without a hook the end is square, exactly at -L/2.
                Point2D point = Point2D.Zero - X * (straightRebar.Length / 2.0) - Y * straightRebar.Diameter / 2;
                vertices.Add(point);
                point = point + Y * straightRebar.Diameter;
                vertices.Add(point);
            }
            // The right end mirrors the left and is walked top to bottom. The outline therefore
            // runs bottom-left, top-left, top-right, bottom-right before closing.
            if (straightRebar.EndHook.Angle != 0)
            {
                Point2D point = Point2D.Zero + X * (straightRebar.Length / 2.0 - straightRebar.Diameter / 2.0) + Y * straightRebar.Diameter / 2;
                vertices.Add(point);
                vertices.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)));
                point = point - Y * straightRebar.Diameter;
                vertices.Add(point);
            }
            else
            {
                Point2D point = Point2D.Zero + X * (straightRebar.Length / 2.0) + Y * straightRebar.Diameter / 2;
                vertices.Add(point);
                point = point - Y * straightRebar.Diameter;
                vertices.Add(point);
            }

            polyLine.Vertices.AddRange(vertices);
            polyLine.Closed = true;
            block.Entities.Add(polyLine);

            return block;
        }

        /// <summary>
        /// 绘制直筋主视图
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static DxfBlock DrawFront(this StraightRebar straightRebar)
        {
            DxfBlock block = new DxfBlock(straightRebar.GetBlockName() + "-Front");
            // Indices from Vertices: 0 top-right, 1 bottom-right, 2 bottom-left, 3 top-left. The
            // start hook replaces the left end (2, 3) and the end hook the right end (0, 1).
            Point2D[] vertices = Vertices(straightRebar);
            DxfLwPolyline polyLine = new DxfLwPolyline() { Closed = true };
            if (straightRebar.StartHook.Angle != 0)
            {
                double angle = straightRebar.StartHook.Angle / 180.0 * Math.PI;
                // The left corners move right by Radius + D/2 so that the hook's outer arc still
                // reaches x = -L/2.
                vertices[2] = vertices[2] + new Vector2D(straightRebar.StartHook.Radius + straightRebar.Diameter / 2.0, 0);
                vertices[3] = vertices[3] + new Vector2D(straightRebar.StartHook.Radius + straightRebar.Diameter / 2.0, 0);
                var tempVertices = new DxfLwPolyline.VertexCollection();
                var point = vertices[3];
                // For 90° this is (-1, 0), the direction from the arc centre to where the bend
                // ends. hookAngle is that direction turned -90°, which gives the direction of the
                // straight leg.
                var radiusAngle = Vector2D.FromAngle(1.5 * Math.PI - angle);
                var hookAngle = Vector2D.FromAngle(radiusAngle.GetAngle() - 0.5 * Math.PI);
                // Inner arc from the top-left corner, of radius Radius - D/2 around the centre
                // (corner.X, Radius); for a positive Angle both hooks rise towards +Y.
                tempVertices.Add(new DxfLwPolyline.Vertex(vertices[3], DxfVertex2D.GetBulgeFromIncludedAngle(-angle)));
                // Example: L 1000, D 20, Radius 40, Angle 90, hook Length 100. The corner is
                // (-450, 10), the arc centre (-450, 40) and the inner arc ends at (-480, 40). The
                // leg goes up to (-480, 140), the tip crosses to (-500, 140) and the outer leg
                // comes back down to (-500, 40). The outer arc of radius 50 then ends at (-450,
                // -10).
                point = point + new Vector2D(0, straightRebar.StartHook.Radius - straightRebar.Diameter / 2.0) + radiusAngle * (straightRebar.StartHook.Radius - straightRebar.Diameter / 2.0);
                tempVertices.Add(point);
                point = point + hookAngle * straightRebar.StartHook.Length;
                tempVertices.Add(point);
                // Crosses the tip by one bar diameter to the outer side of the leg.
                point = point + radiusAngle * straightRebar.Diameter;
                tempVertices.Add(point);
                point = point - hookAngle * straightRebar.StartHook.Length;
                // The opposite bulge sign is needed because the outer arc is walked the other way,
                // back to the shifted bottom-left corner.
                tempVertices.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
                tempVertices.Add(vertices[2]);
                polyLine.Vertices.AddRange(tempVertices);
            }
            else
            {
                // With no start hook, the left end is a straight edge from top-left to
                // bottom-left.
                polyLine.Vertices.Add(vertices[3]);
                polyLine.Vertices.Add(vertices[2]);
            }
            if (straightRebar.EndHook.Angle != 0)
            {
                double angle = straightRebar.EndHook.Angle / 180 * Math.PI;
                // The right corners move left by Radius + D/2. This hook is built outer arc first,
                // from the bottom-right corner, then the leg, and it finishes with the inner arc
                // into the top-right corner.
                vertices[0] = vertices[0] - new Vector2D(straightRebar.EndHook.Radius + straightRebar.Diameter / 2.0, 0);
                vertices[1] = vertices[1] - new Vector2D(straightRebar.EndHook.Radius + straightRebar.Diameter / 2.0, 0);
                var tempVertices = new DxfLwPolyline.VertexCollection();
                var point = vertices[1];
                var radiusAngle = Vector2D.FromAngle(angle - 0.5 * Math.PI);
                var hookAngle = Vector2D.FromAngle(radiusAngle.GetAngle() + 0.5 * Math.PI);
                tempVertices.Add(new DxfLwPolyline.Vertex(vertices[1], DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
                // For 90°, radiusAngle is (1, 0), so the outer arc of radius Radius + D/2 ends at
                // (L/2, Radius).
                point = point + new Vector2D(0, straightRebar.EndHook.Radius + straightRebar.Diameter / 2.0) + radiusAngle * (straightRebar.EndHook.Radius + straightRebar.Diameter / 2.0);
                tempVertices.Add(point);
                point = point + hookAngle * straightRebar.EndHook.Length;
                tempVertices.Add(point);
                point = point - radiusAngle * straightRebar.Diameter;
                tempVertices.Add(point);
                point = point - hookAngle * straightRebar.EndHook.Length;
                tempVertices.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-angle)));
                tempVertices.Add(vertices[0]);
                polyLine.Vertices.AddRange(tempVertices);
            }
            else
            {
                polyLine.Vertices.Add(vertices[1]);
                polyLine.Vertices.Add(vertices[0]);
            }
            block.Entities.Add(polyLine);
            return block;
        }

        /// <summary>
        /// 绘制直筋侧视图
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static DxfBlock DrawSide(this StraightRebar straightRebar)
        {
            DxfBlock block = new DxfBlock(straightRebar.GetBlockName() + "-Side");
            // Cross-section only: a circle of radius D/2 at the origin.
            var circle = new DxfCircle(Point2D.Zero, straightRebar.Diameter / 2.0);
            block.Entities.Add(circle);
            return block;
        }

        /// <summary>
        /// 绘制直筋带末端弯钩的侧视图
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static DxfBlock DrawSideWithHook(this StraightRebar straightRebar)
        {
            DxfBlock block = new DxfBlock(straightRebar.GetBlockName() + "-SideWidthHook");
            // With no hook at all, the side view is just the bar's cross-section circle.
            if (straightRebar.StartHook.Angle == 0 && straightRebar.EndHook.Angle == 0)
            {
                var circle = new DxfCircle(Point2D.Zero, straightRebar.Diameter / 2.0);
                block.Entities.Add(circle);
            }
            else
            {
                var polyLine = new DxfLwPolyline();
                var vertices = new DxfLwPolyline.VertexCollection();
                Vector2D X = new Vector2D(1, 0);
                Vector2D Y = new Vector2D(0, 1);
                // The larger Angle, Radius and Length are each chosen separately, so the profile
                // can mix values from both hooks.
                var angle = straightRebar.StartHook.Angle > straightRebar.EndHook.Angle ? straightRebar.StartHook.Angle : straightRebar.EndHook.Angle;
                var radius = straightRebar.StartHook.Radius > straightRebar.EndHook.Radius ? straightRebar.StartHook.Radius : straightRebar.EndHook.Radius;
                var length = straightRebar.StartHook.Length > straightRebar.EndHook.Length ? straightRebar.StartHook.Length : straightRebar.EndHook.Length;
                Point2D[] v = Vertices(straightRebar);
                // Only the bottom-right corner is shifted, by the end hook's own Radius. p3 then
                // retraces the DrawFront end-hook path with the chosen values up to the tip's
                // centreline, and only its Y is used.
                v[1] = v[1] - new Vector2D(straightRebar.EndHook.Radius + straightRebar.Diameter / 2.0, 0);

                var p3 = v[1];
                var radiusAngle = Vector2D.FromAngle(angle / 180.0 * Math.PI - 0.5 * Math.PI);
                var hookAngle = Vector2D.FromAngle(radiusAngle.GetAngle() + 0.5 * Math.PI);
                p3 = p3 + new Vector2D(0, radius + straightRebar.Diameter / 2.0) + radiusAngle * (radius + straightRebar.Diameter / 2.0);
                p3 = p3 + hookAngle * length;
                p3 = p3 - radiusAngle * straightRebar.Diameter * 0.5;

                //计算只有一个弯钩，且弯钩90度以上情况的设计长度。
                double endX = p3.Y - straightRebar.Diameter / 2.0;//90度内情况
                // At exactly 90°, p3.Y is radius + length, so endX is radius + length - D/2;
                // radius 40, length 100 and D 20 give 130. Above 90° the value is replaced by D/2
                // + radius + 5D·√2/2, which for the same numbers is 10 + 40 + 70.71 = 120.71 and
                // does not depend on the hook length.
                if (angle > 90)
                {
                    endX = straightRebar.Diameter * 0.5 + radius + straightRebar.Diameter * 5 * Math.Sqrt(2) * 0.5;
                }

                // The outline is a semicircular cap of diameter D on the left (bulge +π from top
                // to bottom, passing x = -D/2), then a straight part of length endX, closed back
                // to the start.
                Point2D vertex = Point2D.Zero + Y * straightRebar.Diameter / 2;
                vertices.Add(vertex);
                vertices.Add(new DxfLwPolyline.Vertex(vertex, DxfVertex2D.GetBulgeFromIncludedAngle(Math.PI)));
                vertex = vertex - Y * straightRebar.Diameter;
                vertices.Add(vertex);
                vertex = vertex + X * endX;
                vertices.Add(vertex);
                vertex = vertex + Y * straightRebar.Diameter;
                vertices.Add(vertex);

                polyLine.Vertices.AddRange(vertices);
                polyLine.Closed = true;
                block.Entities.Add(polyLine);
            }

            return block;
        }

        /// <summary>
        /// 获取同类型的直筋钢筋的组号
        /// 0：两端都有弯钩，且弯钩方向相同
        /// 1：其中一端有弯钩
        /// 2：两端都无弯钩
        /// 3：两端都有弯钩，且弯钩方向相反
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static int Group(this StraightRebar straightRebar)
        {
            // A zero Angle means no hook; only the sign of a non-zero Angle is compared below.
            var startNull = straightRebar.StartHook.Angle == 0;
            var endNull = straightRebar.EndHook.Angle == 0;
            // When exactly one angle is zero, the XOR is true and the result is 1; e.g. angles 90
            // and 0 give 1.
            if (startNull && endNull)
            {
                return 2;
            }
            else if (startNull ^ endNull)
            {
                return 1;
            }
            else
            {
                // Both hooks exist here, so only their signs matter: 90 and -90 give 3, while 90
                // and 135 give 0.
                if ((straightRebar.StartHook.Angle > 0 && straightRebar.EndHook.Angle < 0) || (straightRebar.StartHook.Angle < 0 && straightRebar.EndHook.Angle > 0))
                {
                    return 3;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取钢筋重量(国标18g601)
        /// </summary>
        /// <param name="straightRebar"></param>
        /// <returns></returns>
        public static double GetQuality(this StraightRebar straightRebar)
        {
            // The table value for this diameter, scaled by 1/1000, is the weight per unit of
            // Length. The result is that rate times Length plus each hook's allowance, and the
            // diameter must be present in the table.
            var baseQuality = XBConfig.RebarQuality[straightRebar.Diameter] / 1000.0;
            double length = baseQuality * straightRebar.Length;
            if (straightRebar.StartHook.Angle != 0)
            {
                // Hook allowance is straight leg + arc length (π·Angle·Radius/180) - Diameter -
                // Radius. For example, Length 100, Angle 90, Radius 20 and Diameter 10 give 100 +
                // 31.42 - 10 - 20 = 101.42. The arc term uses the angle's magnitude, so the bend direction does not change it.
                length += baseQuality * (straightRebar.StartHook.Length + Math.PI * Math.Abs(straightRebar.StartHook.Angle) * straightRebar.StartHook.Radius / 180 - straightRebar.Diameter - straightRebar.StartHook.Radius);
            }
            // The end hook's allowance uses the same formula with its own values and is added
            // independently; a zero Angle adds nothing.
            if (straightRebar.EndHook.Angle != 0)
            {
                length += baseQuality * (straightRebar.EndHook.Length + Math.PI * Math.Abs(straightRebar.EndHook.Angle) * straightRebar.EndHook.Radius / 180 - straightRebar.Diameter - straightRebar.EndHook.Radius);
            }
            return length;
        }

        /// <summary>
        /// Corners of the unhooked outline, clockwise from the top-right: (L/2, D/2), (L/2, -D/2),
        /// (-L/2, -D/2), (-L/2, D/2). Each call returns a fresh array, so callers may overwrite
        /// entries.
        /// </summary>
        private static Point2D[] Vertices(StraightRebar straightRebar)
        {
            Vector2D X = new Vector2D(1, 0);
            Vector2D Y = new Vector2D(0, 1);
            X.Normalize();
            Y.Normalize();

            Point2D[] vertices = new Point2D[4];
            vertices[0] = Point2D.Zero + X * straightRebar.Length / 2 + Y * straightRebar.Diameter / 2;
            vertices[1] = Point2D.Zero + X * straightRebar.Length / 2 - Y * straightRebar.Diameter / 2;
            vertices[2] = Point2D.Zero - X * straightRebar.Length / 2 - Y * straightRebar.Diameter / 2;
            vertices[3] = Point2D.Zero - X * straightRebar.Length / 2 + Y * straightRebar.Diameter / 2;
            return vertices;
        }
    }
}
