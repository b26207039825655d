/*
 * Holds the size data of a rebar hooped around a center point and turns it into DXF drawing
 * content. GetBlockName builds a block key from the sizes. DrawTop and DrawFront build a top-view
 * outline block and a front-view strip block. The two Details methods fetch or create those blocks
 * in the shared ModelBase and insert them at a 3× scale, at positions taken from Center and the
 * PCStair sizes. DrawTopDetails also adds dimensions, a leader and labels.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using solraLor.XB.DB;
using WW.Math;
using WW.Cad.Model.Tables;
using solraLor.XB.App.Drawing;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// Serialized rebar record. Normal and Center pass through XyzJsonConverter. HoopRadius and
    /// CornerRadius are centerline radii, since DrawTop puts each edge half a Diameter to either
    /// side of them.
    /// </summary>
    public class StairProtectHoleRebar : PCRebar
    {
        /// <summary>
        /// 钢筋面的法向量
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Normal;
        /// <summary>
        /// 圆心
        /// </summary>
        [JsonConverter(typeof(XyzJsonConverter))]
        public XYZ Center;
        /// <summary>
        /// 护角筋半径
        /// </summary>
        public int HoopRadius;
        /// <summary>
        /// 直线段长度
        /// </summary>
        public int Straightlength;
        /// <summary>
        /// 弯段长度
        /// </summary>
        public int Bendlength;
        /// <summary>
        /// 圆弧段半径
        /// </summary>
        public int CornerRadius;
    }
    public static class StairProtectHoleRebarExtensions
    {
        /// <summary>
        /// 获取护角筋图块的名称
        /// </summary>
        /// <param name="rebar"></param>
        /// <returns></returns>
        public static string GetBlockName(this StairProtectHoleRebar rebar)
        {
            // The key joins six values with dashes, and the draw methods append "-Top" or
            // "-Front". Rebars that produce the same key share one block definition.
            return String.Format("{0}-{1}-{2}-{3}-{4}-{5}", rebar.Name, rebar.Diameter, rebar.Length, rebar.HoopRadius, rebar.Straightlength, rebar.Bendlength);
        }

        public static DxfBlock DrawTop(this StairProtectHoleRebar rebar)
        {
            // Traces the bar as one closed polyline with the hoop center at the origin. It goes
            // out and back along the lower leg and its downward hook, returns through an inner
            // semicircle, then goes out and back along the upper leg and its upward hook, and
            // closes along the upper leg's top edge.
            DxfBlock stairProtectHoleRebar = new DxfBlock(rebar.GetBlockName() + "-Top");
            var pi2 = Math.PI / 2;
            var r = rebar.Diameter * 0.5;
            var x = new Vector2D(1, 0);
            var y = new Vector2D(0, 1);
            var line = new DxfLwPolyline();
            line.Closed = true;
            Point2D basePoint = new Point2D();
            DxfLwPolyline.VertexCollection vertices = new DxfLwPolyline.VertexCollection();
            basePoint += y * (rebar.HoopRadius + r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            // An arc is written as the same point twice, with the bulge on the second copy,
            // because a bulge shapes the segment from its vertex to the next one. A negative angle
            // turns clockwise, so this outer semicircle sweeps through the +x side.
            vertices.Add(new DxfLwPolyline.Vertex(basePoint, DxfVertex2D.GetBulgeFromIncludedAngle(-pi2 * 2)));
            basePoint += y * (rebar.HoopRadius + r) * -2;
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            // Example with HoopRadius 50, Diameter 10, Straightlength 300, CornerRadius 20 and
            // Bendlength 100. The points run (0,55), (0,-55), (-275,-55), then an arc to
            // (-290,-70), then (-290,-145), and the end cap to (-300,-145). The hook's far side
            // therefore sits at x = -Straightlength.
            basePoint += -x * (rebar.Straightlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            // Inside bends use radius CornerRadius - r and outside bends CornerRadius + r, which
            // keeps the width at Diameter. Straightlength and Bendlength must each exceed
            // CornerRadius + r.
            vertices.Add(new DxfLwPolyline.Vertex(basePoint, DxfVertex2D.GetBulgeFromIncludedAngle(pi2)));
            basePoint += -x * (rebar.CornerRadius - r) - y * (rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += -y * (rebar.Bendlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += -x * rebar.Diameter;
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += y * (rebar.Bendlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            vertices.Add(new DxfLwPolyline.Vertex(basePoint, DxfVertex2D.GetBulgeFromIncludedAngle(-pi2)));
            basePoint += x * (rebar.CornerRadius + r) + y * (rebar.CornerRadius + r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += x * (rebar.Straightlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            // Inner semicircle of radius HoopRadius - r, swept counter-clockwise on the same +x
            // side.
            vertices.Add(new DxfLwPolyline.Vertex(basePoint, DxfVertex2D.GetBulgeFromIncludedAngle(pi2 * 2)));
            basePoint += y * (rebar.HoopRadius - r) * 2;
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += -x * (rebar.Straightlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            vertices.Add(new DxfLwPolyline.Vertex(basePoint, DxfVertex2D.GetBulgeFromIncludedAngle(-pi2)));
            basePoint += -x * (rebar.CornerRadius + r) + y * (rebar.CornerRadius + r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += y * (rebar.Bendlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += x * rebar.Diameter;
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            basePoint += -y * (rebar.Bendlength - rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            vertices.Add(new DxfLwPolyline.Vertex(basePoint, DxfVertex2D.GetBulgeFromIncludedAngle(pi2)));
            basePoint += x * (rebar.CornerRadius - r) - y * (rebar.CornerRadius - r);
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));
            line.Vertices.AddRange(vertices);
            stairProtectHoleRebar.Entities.Add(line);

            return stairProtectHoleRebar;
        }

        public static DxfBlock DrawFront(this StairProtectHoleRebar rebar)
        {
            DxfBlock stairProtectHoleRebar = new DxfBlock(rebar.GetBlockName() + "-Front");
            // A strip Diameter wide, running in x from -Straightlength to HoopRadius + r, which
            // matches the x extent of the top outline.
            stairProtectHoleRebar.Entities.Add(DrawEx.GetRentangle(new Point2D(-rebar.Straightlength, -rebar.Diameter * 0.5), new Point2D(rebar.HoopRadius + rebar.Diameter * 0.5, rebar.Diameter * 0.5)));
            return stairProtectHoleRebar;
        }
        /// <summary>
        /// 平面出图
        /// </summary>
        /// <param name="rebar"></param>
        /// <param name="modelBase"></param>
        /// <param name="pcStair"></param>
        /// <returns></returns>
        public static List<DxfEntity> DrawTopDetails(this StairProtectHoleRebar rebar, ModelBase modelBase, PCStair pcStair)
        {
            var list = new List<DxfEntity>();
            var blockName1 = rebar.GetBlockName() + "-Top";
            DxfBlock stairProtectHoleRebar1 = modelBase.GetBlock(blockName1);
            // The block is created and registered only when the name is absent, so later calls
            // reuse it.
            if (stairProtectHoleRebar1 == null)
            {
                stairProtectHoleRebar1 = rebar.DrawTop();
                modelBase.Model.Blocks.Add(stairProtectHoleRebar1);
            }
            // Center is converted from feet to millimetres and multiplied by 3 to match the insert
            // scale. Bars whose normal points along +X (X above 0.99) skip the StairLength shift.
            // The y value ignores the bar's own center.
            var x = (PCStairExtensions.FeetToMmFloat(rebar.Center.X) + pcStair.StairLength) * 3;
            if (rebar.Normal.X > 0.99)
            {
                x = PCStairExtensions.FeetToMmFloat(rebar.Center.X) * 3;
            }
            var y = -pcStair.PlatformFloorThickness * 3 - 1200;
            DxfInsert stairProtectHoleRebar1Insert = new DxfInsert(stairProtectHoleRebar1, new Point3D(x, y, 0))
            {
                Layer = modelBase.GetLayer("PC 护角筋"),
                ScaleFactor = new Vector3D(3, 3, 0),
                Rotation = rebar.Normal.GetRotation(),
            };
            list.Add(stairProtectHoleRebar1Insert);

            var nor = new Vector2D(rebar.Normal.X, rebar.Normal.Y);
            // Coordinates are in the 3× space, and 0.3333 is the inverse of that scale. Offsets
            // follow the normal's XY part, so the dimensions turn with the bar.
            list.Add(DrawEx.AlignedDimension(new Point2D(x, y + rebar.HoopRadius * 3), new Point2D(x, y + rebar.HoopRadius * 3) - nor * (rebar.Straightlength * 3), 150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.3333));
            // -Math.Abs(nor.X) / nor.X is -1 for a positive X and +1 for a negative X, which
            // places the offset away from the normal. This requires a nonzero X component.
            list.Add(DrawEx.AlignedDimension(new Point2D(x, (y + (rebar.HoopRadius - rebar.Diameter * 0.5) * 3)) - nor * (rebar.Straightlength * 3), new Point2D(x, (y + (rebar.HoopRadius - rebar.Diameter * 0.5 + rebar.Bendlength) * 3)) - nor * (rebar.Straightlength * 3), -Math.Abs(nor.X) / nor.X * 150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.3333));
            list.Add(DrawEx.AlignedDimension(new Point2D(x, y - (rebar.Diameter * 0.5 + rebar.HoopRadius) * 3) - nor * 100, new Point2D(x, y + (rebar.Diameter * 0.5 + rebar.HoopRadius) * 3) - nor * 100, -Math.Abs(nor.X) / nor.X * 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.3333));

            //引线
            var leader = new DxfLeader(modelBase.HeaderStyle);
            leader.Layer = modelBase.GetLayer(XBConfig.PCText);
            var leaderOffsetDist = 260;
            // The leader starts beyond the hook end and runs through two points 260 lower, at 150
            // and then 320 along -normal. The last point anchors the labels.
            var leaderOrigin = new Point2D(x, y - rebar.HoopRadius * 3) - nor * rebar.Straightlength * 3 - Vector2D.YAxis * rebar.Bendlength;
            var leaderOrigin3D = (Point3D)leaderOrigin;
            var leaderEnd = (Point3D)(leaderOrigin - nor * 320 - Vector2D.YAxis * leaderOffsetDist);
            leader.Origin = leaderOrigin3D;
            leader.Vertices.Add(leader.Origin);
            leader.Vertices.Add((Point3D)(leaderOrigin - nor * 150 - Vector2D.YAxis * leaderOffsetDist));
            leader.Vertices.Add(leaderEnd);
            leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            list.Add(leader);

            //文字
            list.Add(PCStairExtensions.Addtext(String.Format("{0}{1}", XBConfig.III, rebar.Diameter), new Point2D(leaderEnd.X, leaderEnd.Y + 50) + nor * 85, 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            list.Add(PCStairExtensions.Addtext("加强筋", new Point2D(leaderEnd.X, leaderEnd.Y - 50) + nor * 85, 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            return list;
        }
        /// <summary>
        /// 正立面出图
        /// </summary>
        /// <param name="rebar"></param>
        /// <param name="modelBase"></param>
        /// <param name="pcStair"></param>
        /// <returns></returns>
        public static List<DxfEntity> DrawFrontDetails(this StairProtectHoleRebar rebar, ModelBase modelBase, PCStair pcStair)
        {
            var list = new List<DxfEntity>();
            var blockName2 = rebar.GetBlockName() + "-Front";
            DxfBlock stairProtectHoleRebar2 = modelBase.GetBlock(blockName2);
            if (stairProtectHoleRebar2 == null)
            {
                stairProtectHoleRebar2 = rebar.DrawFront();
                modelBase.Model.Blocks.Add(stairProtectHoleRebar2);
            }
            var x = (PCStairExtensions.FeetToMmFloat(rebar.Center.X) + pcStair.StairLength) * 3;
            // The front view keeps the top view's x rule and adds height from Center.Z. For the +X
            // case the base switches from StairHeight to PlatformFloorThickness.
            var y = -pcStair.StairHeight * 3 + PCStairExtensions.FeetToMmFloat(rebar.Center.Z) * 3;
            if (rebar.Normal.X > 0.99)
            {
                x = PCStairExtensions.FeetToMmFloat(rebar.Center.X) * 3;
                y = -pcStair.PlatformFloorThickness * 3 + PCStairExtensions.FeetToMmFloat(rebar.Center.Z) * 3;
            }
            DxfInsert stairProtectHoleRebar2Insert = new DxfInsert(stairProtectHoleRebar2, new Point3D(x, y, 0))
            {
                Layer = modelBase.GetLayer("PC 护角筋"),
                ScaleFactor = new Vector3D(3, 3, 0),
                Rotation = rebar.Normal.GetRotation(),
            };
            list.Add(stairProtectHoleRebar2Insert);
            return list;
        }
    }
}
