/*
 * Builds CAD blocks for an embedded sleeve: front, top and side views. Each block is named from
 * GetBlockName plus a view suffix, so the three views of one sleeve get distinct names. All views
 * share one local frame: the sleeve axis lies on x = 0, x spans ±OuterDiameter/2 and y runs from
 * -L1 to -L1 + Height, so the outlines line up. The side view also adds the closed profile walked
 * by InnerVertices in that same frame, but only for sleeves whose name contains the literal. Each
 * method returns a new block and does not add it anywhere itself.
 */
using System;
using System.Linq;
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

using Autodesk.Revit.DB;

namespace solraLor.XB.App.Drawing
{
    public static class SleeveExtensions
    {
        /// <summary>
        /// 获取预埋套筒的块名称
        /// </summary>
        /// <param name="sleeve"></param>
        /// <returns></returns>
        public static string GetBlockName(this Sleeve sleeve)
        {
            // Sleeves with equal Name and Height get the same name, e.g. Name "A" and Height 200
            // give "A-200", so their view blocks share names too.
            return string.Format("{0}-{1}", sleeve.Name, sleeve.Height);
        }

        /// <summary>
        /// 绘制套筒的主视图
        /// </summary>
        /// <param name="sleeve"></param>
        /// <returns></returns>
        public static DxfBlock DrawFront(this Sleeve sleeve, ModelBase modelBase)
        {
            DxfBlock block = new DxfBlock(sleeve.GetBlockName() + "-Front");
            // The outline spans x from -OuterDiameter/2 to +OuterDiameter/2 and y from -L1 up to
            // -L1 + Height, which puts the origin L1 above the bottom edge.
            var rect = DrawEx.GetRentangle(new Point2D(-sleeve.OuterDiameter * 0.5, -sleeve.L1), new Point2D(sleeve.OuterDiameter * 0.5, -sleeve.L1 + sleeve.Height));
            // Uses the model's dash line type at a small scale; the side view's matching rectangle
            // sets no line type.
            rect.LineType = modelBase.DashLineType;
            rect.LineTypeScale = 0.2;
            block.Entities.Add(rect);
            // This is exact string equality, so a name that merely contains this text takes the
            // else branch.
            if (sleeve.Name == "螺纹盲孔")
            {
                int diameter = 20;
                int l2 = 40;
                int l5 = 10;
                // With the integer diameter 20, diameter / 2 is exactly 10. The lower centre sits
                // at -L1 + 50 and the upper at -L1 + Height - 20; for L1 100 and Height 200 these
                // are y = -50 and y = 80, each with radius 10.
                block.Entities.Add(new DxfCircle(new Point3D(0, -sleeve.L1 + l2 + diameter / 2, 0), diameter / 2));
                block.Entities.Add(new DxfCircle(new Point3D(0, -sleeve.L1 + sleeve.Height - l5 - diameter / 2, 0), diameter / 2));
            }
            else
            {
                // Other sleeves get two fixed circles: radius 12.5 centred 46.5 above the bottom
                // edge, and radius 8 centred 28 below the top edge.
                block.Entities.Add(new DxfCircle(new Point3D(0, -sleeve.L1 + 46.5, 0), 12.5));
                block.Entities.Add(new DxfCircle(new Point3D(0, -sleeve.L1 + sleeve.Height - 28, 0), 8));
            }
            return block;
        }

        /// <summary>
        /// 绘制套筒俯视图
        /// </summary>
        /// <param name="sleeve"></param>
        /// <returns></returns>
        public static DxfBlock DrawTop(this Sleeve sleeve)
        {
            DxfBlock block = new DxfBlock(sleeve.GetBlockName() + "-Top");
            // Two concentric circles at the origin, for the outer and inner wall, on the same axis
            // as the front and side views.
            block.Entities.Add(new DxfCircle(new Point3D(), sleeve.OuterDiameter * 0.5));
            block.Entities.Add(new DxfCircle(new Point3D(), sleeve.InnerDiameter * 0.5));
            return block;
        }

        /// <summary>
        /// 绘制套筒侧视图
        /// </summary>
        /// <param name="sleeve"></param>
        /// <returns></returns>
        public static DxfBlock DrawSide(this Sleeve sleeve)
        {
            DxfBlock block = new DxfBlock(sleeve.GetBlockName() + "-Side");
            var polyLine = new DxfLwPolyline();
            polyLine.Closed = true;
            polyLine.Vertices.AddRange(sleeve.InnerVertices());
            // The vertices are always added to the polyline, but the polyline reaches the block
            // only when the name contains the literal; otherwise the block holds just the
            // rectangle.
            if (sleeve.Name.Contains("套筒"))
            {
                block.Entities.Add(polyLine);
            }
            block.Entities.Add(DrawEx.GetRentangle(new Point2D(-sleeve.OuterDiameter * 0.5, -sleeve.L1), new Point2D(sleeve.OuterDiameter * 0.5, -sleeve.L1 + sleeve.Height)));
            return block;
        }

        /// <summary>
        /// 获取套筒钢筋简化轮廓线的定点集合
        /// </summary>
        /// <param name="sleeve"></param>
        /// <returns></returns>
        public static DxfLwPolyline.VertexCollection InnerVertices(this Sleeve sleeve)
        {
            var vertices = new DxfLwPolyline.VertexCollection();
            // Half the inner diameter; every horizontal step below is measured from this wall
            // radius r.
            var outRadius = sleeve.InnerDiameter * 0.5;
            // The y level at the centre of the upper notch, L3 below the top edge.
            var A2 = -sleeve.L1 + sleeve.Height - sleeve.L3;
            var X = new Vector2D(1, 0);
            var Y = new Vector2D(0, 1);
            var point = new Point2D();
            // The walk starts at the bottom-right (r, -L1), climbs the left wall, crosses the top
            // and comes back down the right wall. It yields 20 vertices, symmetric about x = 0,
            // and the polyline's Closed flag joins the last one to the first.
            point = point + X * outRadius - Y * sleeve.L1;
            vertices.Add(point);
            point = point - X * sleeve.InnerDiameter;
            vertices.Add(point);
            point = point + Y * (sleeve.L1 - 1);
            vertices.Add(point);
            // First notch: a cut 2 high, from y = -1 to 1, reaching in to x = -5 around the origin
            // level.
            point = point + X * (outRadius - 5);
            vertices.Add(point);
            point = point + Y * 2;
            vertices.Add(point);
            point = point - X * (outRadius - 5);
            vertices.Add(point);
            point = point + Y * (A2 - 2);
            vertices.Add(point);
            // Second notch at A2 ± 1, reaching in to x = -D2/2. Example: InnerDiameter 40, L1 100,
            // Height 200, L3 50 and D2 30 give r 20 and A2 50. The notches then lie at y -1..1 out
            // to x ±5 and at y 49..51 out to x ±15, with the top at y 100.
            point = point + X * (outRadius - sleeve.D2 * 0.5);
            vertices.Add(point);
            point = point + Y * 2;
            vertices.Add(point);
            point = point - X * (outRadius - sleeve.D2 * 0.5);
            vertices.Add(point);
            point = point + Y * (sleeve.L3 - 1);
            vertices.Add(point);
            // Crosses the top at y = -L1 + Height, then descends the right wall, mirroring each
            // left step in reverse.
            point = point + X * sleeve.InnerDiameter;
            vertices.Add(point);
            point = point - Y * (sleeve.L3 - 1);
            vertices.Add(point);
            point = point - X * (outRadius - sleeve.D2 * 0.5);
            vertices.Add(point);
            point = point - Y * 2;
            vertices.Add(point);
            point = point + X * (outRadius - sleeve.D2 * 0.5);
            vertices.Add(point);
            point = point - Y * (A2 - 2);
            vertices.Add(point);
            point = point - X * (outRadius - 5);
            vertices.Add(point);
            point = point - Y * 2;
            vertices.Add(point);
            point = point + X * (outRadius - 5);
            vertices.Add(point);
            return vertices;
        }
    }
}
