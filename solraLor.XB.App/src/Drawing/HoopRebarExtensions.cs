/*
 * Builds DXF block definitions that draw one hoop rebar in several views, and computes the hoop's
 * mass. Each Draw method creates a fresh block named by GetBlockName plus a view suffix, so
 * different views of one hoop get different names while identical hoops get identical ones.
 * DrawFront and DrawTop draw the bar as a closed slot outline one Diameter thick. DrawSide and
 * DrawNormalWithoutHook draw the loop as two nested rounded rectangles one Diameter apart, and
 * only DrawSide cuts a hook into the inner one. The methods share no state; the returned blocks
 * are not added to any document here.
 */
using System;
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;

namespace solraLor.XB.App.Drawing
{
    public static class HoopRebarExtensions
    {
        /// <summary>
        /// Joins six hoop properties with hyphens, truncating width and height to int, so hoops
        /// whose sizes differ only by a fraction get the same name: Name "H", Diameter 10, Length
        /// 1500, width 300.7, height 500, corner 40 gives "H-10-1500-300-500-40".
        /// </summary>
        public static string GetBlockName(this HoopRebar hoopRebar)
        {
            return $"{hoopRebar.Name}-{hoopRebar.Diameter}-{hoopRebar.Length}-{(int)hoopRebar.HoopRebarWidth}-{(int)hoopRebar.HoopRebarHeigh}-{hoopRebar.HoopCornerDiameter}";
        }

        /// <summary>
        /// Hoop筋正面图块
        /// </summary>
        public static DxfBlock DrawFront(this HoopRebar hoopRebar)
        {
            // The view suffix keeps this block's name apart from the other views of the same hoop.
            DxfBlock block = new DxfBlock(hoopRebar.GetBlockName() + "-Front");
            DxfLwPolyline circle1 = new DxfLwPolyline();
            DxfLwPolyline.VertexCollection vertexList = new DxfLwPolyline.VertexCollection();
            Vector2D vectorX = new Vector2D(1, 0);
            Vector2D vectorY=new Vector2D(0, 1);
            // The outline spans the height along X: with height 500 and Diameter 10 the straight
            // edges run from x = -245 to 245 at y = ±5, and the end arcs of radius 5 bring the
            // full extent to ±250.
            Point2D point = Point2D.Zero - vectorX * (hoopRebar.HoopRebarHeigh / 2 - hoopRebar.Diameter / 2d) - vectorY * hoopRebar.Diameter / 2;
            vertexList.Add(point);
            // The start point is added a second time carrying bulge -1 (a half turn, drawn
            // clockwise), so the segment leaving it is a semicircle that bulges outward to the
            // left end.
            vertexList.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)));
            point = point + vectorY * hoopRebar.Diameter;
            vertexList.Add(point);
            // Mirror of the start point; the same doubled-vertex trick below rounds the right end.
            point = Point2D.Zero + vectorX * (hoopRebar.HoopRebarHeigh / 2 - hoopRebar.Diameter / 2d) + vectorY * hoopRebar.Diameter / 2;
            vertexList.Add(point);
            vertexList.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)));
            point = point + -vectorY * hoopRebar.Diameter;
            vertexList.Add(point);
            circle1.Vertices.AddRange(vertexList);
            // Closing adds the final straight edge back along y = -Diameter/2 to the first vertex.
            circle1.Closed = true;
            block.Entities.Add(circle1);
            return block;
        }

        /// <summary>
        /// Hoop筋侧视图块
        /// </summary>
        public static DxfBlock DrawSide(this HoopRebar hoopRebar)
        {
            DxfBlock block = new DxfBlock(hoopRebar.GetBlockName() + "-Side");
            // The bar's outer face lies on the full width and height, centred on the origin.
            double halfWidth = hoopRebar.HoopRebarWidth * 0.5;
            double halfHeigh = hoopRebar.HoopRebarHeigh * 0.5;
            double angle1 = Math.PI * 0.5;
            // The inner corner radius is half the corner diameter; the outer corner radius
            // endAlpha2 adds one Diameter, so both corner arcs share a centre and the band keeps a
            // constant thickness.
            double startAlpha1 = hoopRebar.HoopCornerDiameter * 0.5;
            double endAlpha2 = startAlpha1 + hoopRebar.Diameter;
            double startAlpha3 = startAlpha1;

            // The hook's legs are 10 Diameters long measured from the corner centre, and each leg
            // is one Diameter thick.
            int sectionAlpha = hoopRebar.Diameter;
            int bigAlpha = hoopRebar.Diameter * 10;
            // Despite the names, these are the half sizes of the inner contour, one Diameter
            // inside the outer face.
            double outerHalfWidth = halfWidth - hoopRebar.Diameter;
            double outerHalfHeigh = halfHeigh - hoopRebar.Diameter;
            DxfLwPolyline outerLine = new DxfLwPolyline();
            outerLine.Closed = true;
            DxfLwPolyline.VertexCollection lineList = new DxfLwPolyline.VertexCollection();
            // The outer contour is traced counterclockwise from the top of the right side, and
            // each positive quarter-turn bulge rounds one corner with radius endAlpha2.
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth, halfHeigh - endAlpha2)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth, halfHeigh - endAlpha2), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth - endAlpha2, halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth + endAlpha2, halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth + endAlpha2, halfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth, halfHeigh - endAlpha2)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth, -halfHeigh + endAlpha2)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth, -halfHeigh + endAlpha2), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth + endAlpha2, -halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth - endAlpha2, -halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth - endAlpha2, -halfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth, -halfHeigh + endAlpha2)));


            // Unit diagonals: vectorXY points up-right, vectorXY1 up-left (toward the middle along
            // the hook), vectorXY2 down-left.
            var vectorXY = new Vector2D(1, 1);
            vectorXY.Normalize();
            var vectorXY1 = new Vector2D(-1, 1);
            vectorXY1.Normalize();
            var vectorXY2 = new Vector2D(-1, -1);
            vectorXY2.Normalize();
            // Centre of the bottom-right inner corner arc, which is also the centre of the hook
            // bend; with width 300, height 500, Diameter 10 and corner diameter 40 it is (120,
            // -220).
            Point2D point1 = new Point2D(outerHalfWidth - startAlpha1, -outerHalfHeigh + startAlpha1);
            // point2 and point3 are the far ends of the hook's outer edges, 10 Diameters along
            // vectorXY1 and offset by Diameter plus the inner radius to either side; the example
            // gives (28.08, -170.50) and (70.50, -128.08).
            Point2D point2 = point1 + vectorXY1 * bigAlpha + vectorXY2 * (sectionAlpha + startAlpha1);
            Point2D point3 = point1 + vectorXY1 * bigAlpha + vectorXY * (sectionAlpha + startAlpha1);
            // Each hook edge has slope -1, so x + y stays constant along it; that gives where the
            // edge through point2 meets the bottom inner edge (97.58 in the example) and where the
            // edge through point3 meets the right inner edge (-197.58).
            double bottomJoinX = point2.Y + outerHalfHeigh + point2.X;
            double sideJoinY = point3.Y + point3.X - outerHalfWidth;
            DxfLwPolyline innerLine = new DxfLwPolyline();
            innerLine.Closed = true;
            DxfLwPolyline.VertexCollection lineList1 = new DxfLwPolyline.VertexCollection();

            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth, outerHalfHeigh - startAlpha3)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth, outerHalfHeigh - startAlpha3), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth - startAlpha3, outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth + startAlpha3, outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth + startAlpha3, outerHalfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth, outerHalfHeigh - startAlpha3)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth, -outerHalfHeigh + startAlpha3)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth, -outerHalfHeigh + startAlpha3), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth + startAlpha3, -outerHalfHeigh)));
            // The bottom edge stops at bottomJoinX instead of rounding the corner, which leaves
            // the bottom-right corner open for the hook.
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(bottomJoinX, -outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(point2));
            // Stepping one Diameter across gives the inner face of the lower leg, at the inner
            // corner radius from the hook's centre line.
            lineList1.Add(new DxfLwPolyline.Vertex(point2 + vectorXY * sectionAlpha));
            lineList1.Add(new DxfLwPolyline.Vertex(point1 + vectorXY2 * startAlpha1));
            // A positive half-turn bulge draws the hook bend as a semicircle of radius startAlpha1
            // around point1, from its down-left side to its up-right side.
            lineList1.Add(new DxfLwPolyline.Vertex(point1 + vectorXY2 * startAlpha1, DxfVertex2D.GetBulgeFromIncludedAngle(Math.PI)));
            lineList1.Add(new DxfLwPolyline.Vertex(point1 + vectorXY * startAlpha1));
            lineList1.Add(new DxfLwPolyline.Vertex(point3 + vectorXY2 * sectionAlpha));
            lineList1.Add(new DxfLwPolyline.Vertex(point3));
            // Closing the polyline then runs straight up the right inner edge to the first vertex,
            // so the hook and the inner loop form one outline.
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth, sideJoinY)));
            innerLine.Vertices.AddRange(lineList1);
            outerLine.Vertices.AddRange(lineList);
            block.Entities.Add(outerLine);
            block.Entities.Add(innerLine);
            return block;
        }

        /// <summary>
        /// Hoop筋侧视图无135度弯钩绘制，不加0度Hoop筋轮廓线
        /// </summary>
        public static DxfBlock DrawNormalWithoutHook(this HoopRebar hoopRebar)
        {
            DxfBlock block = new DxfBlock(hoopRebar.GetBlockName() + "-NormalWithoutHook");
            // Height is laid along X and width along Y, so this loop is the DrawSide one turned a
            // quarter turn.
            double halfWidth = hoopRebar.HoopRebarHeigh * 0.5;
            double halfHeigh = hoopRebar.HoopRebarWidth * 0.5;
            double angle1 = Math.PI * 0.5;
            double startAlpha1 = hoopRebar.HoopCornerDiameter * 0.5;
            double endAlpha2 = startAlpha1 + hoopRebar.Diameter;
            double startAlpha3 = startAlpha1;

            double outerHalfWidth = halfWidth - hoopRebar.Diameter;
            double outerHalfHeigh = halfHeigh - hoopRebar.Diameter;
            DxfLwPolyline outerLine = new DxfLwPolyline();
            outerLine.Closed = true;
            DxfLwPolyline.VertexCollection lineList = new DxfLwPolyline.VertexCollection();
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth, halfHeigh - endAlpha2)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth, halfHeigh - endAlpha2), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth - endAlpha2, halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth + endAlpha2, halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth + endAlpha2, halfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth, halfHeigh - endAlpha2)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth, -halfHeigh + endAlpha2)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth, -halfHeigh + endAlpha2), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(-halfWidth + endAlpha2, -halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth - endAlpha2, -halfHeigh)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth - endAlpha2, -halfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList.Add(new DxfLwPolyline.Vertex(new Point2D(halfWidth, -halfHeigh + endAlpha2)));


            DxfLwPolyline innerLine = new DxfLwPolyline();
            innerLine.Closed = true;
            DxfLwPolyline.VertexCollection lineList1 = new DxfLwPolyline.VertexCollection();
            // The inner contour keeps all four rounded corners; unlike DrawSide, no corner is cut
            // for a hook.
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth, outerHalfHeigh - startAlpha3)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth, outerHalfHeigh - startAlpha3), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth - startAlpha3, outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth + startAlpha3, outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth + startAlpha3, outerHalfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth, outerHalfHeigh - startAlpha3)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth, -outerHalfHeigh + startAlpha3)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth, -outerHalfHeigh + startAlpha3), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(-outerHalfWidth + startAlpha3, -outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth - startAlpha3, -outerHalfHeigh)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth - startAlpha3, -outerHalfHeigh), DxfVertex2D.GetBulgeFromIncludedAngle(angle1)));
            lineList1.Add(new DxfLwPolyline.Vertex(new Point2D(outerHalfWidth, -outerHalfHeigh + startAlpha3)));
            innerLine.Vertices.AddRange(lineList1);
            outerLine.Vertices.AddRange(lineList);
            block.Entities.Add(outerLine);
            block.Entities.Add(innerLine);
            return block;
        }

        /// <summary>
        /// Hoop筋上视图块
        /// </summary>
        public static DxfBlock DrawTop(this HoopRebar hoopRebar)
        {
            DxfBlock block = new DxfBlock(hoopRebar.GetBlockName() + "-Top");
            DxfLwPolyline circle1 = new DxfLwPolyline();
            DxfLwPolyline.VertexCollection vertexList = new DxfLwPolyline.VertexCollection();
            Vector2D vectorX = new Vector2D(1, 0);
            Vector2D vectorY = new Vector2D(0, 1);
            // Same slot as DrawFront, but its length follows HoopRebarWidth instead of the height.
            Point2D point = Point2D.Zero - vectorX * (hoopRebar.HoopRebarWidth / 2 - hoopRebar.Diameter / 2d) - vectorY * hoopRebar.Diameter / 2;
            vertexList.Add(point);
            vertexList.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)));
            point = point + vectorY * hoopRebar.Diameter;
            vertexList.Add(point);
            point = Point2D.Zero + vectorX * (hoopRebar.HoopRebarWidth / 2 - hoopRebar.Diameter / 2d) + vectorY * hoopRebar.Diameter / 2;
            vertexList.Add(point);
            vertexList.Add(new DxfLwPolyline.Vertex(point, DxfVertex2D.GetBulgeFromIncludedAngle(-Math.PI)));
            point = point + -vectorY * hoopRebar.Diameter;
            vertexList.Add(point);
            circle1.Vertices.AddRange(vertexList);
            circle1.Closed = true;
            block.Entities.Add(circle1);
            return block;
        }

        /// <summary>
        /// Hoop筋上视图剖面块
        /// </summary>
        public static DxfBlock DrawTopSection(this HoopRebar hoopRebar)
        {
            DxfBlock block = new DxfBlock(hoopRebar.GetBlockName() + "-TopSection");
            double halfSection = hoopRebar.Diameter * 0.5;
            // Two bar cross-sections of radius Diameter/2, placed so each touches the outer width:
            // width 300 and Diameter 10 put their centres at x = ±145.
            block.Entities.Add(new DxfCircle(new Point2D(hoopRebar.HoopRebarWidth * 0.5 - halfSection, 0), halfSection));
            block.Entities.Add(new DxfCircle(new Point2D(-hoopRebar.HoopRebarWidth * 0.5 + halfSection, 0), halfSection));
            return block;
        }

        public static double GetQuality(this HoopRebar rebar)
        {
            // The table value for this diameter is divided by 1000 and multiplied by Length; a
            // table value per metre with Length in millimetres gives mass in the table's unit, so
            // 0.617 and 1500 give 0.9255.
            var massPerMeter = XBConfig.RebarQuality[rebar.Diameter] / 1000;
            double mass = massPerMeter * rebar.Length;
            return mass;
        }

    }
}
