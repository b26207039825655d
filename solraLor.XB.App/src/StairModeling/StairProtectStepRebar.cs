/*
 * Describes a rebar that wraps a stair step and turns it into DXF content. Above the bend it has a
 * flat leg then a slope, and below the bend a vertical leg then a slope. DrawFront builds the
 * outline from the rebar's lengths and the stair's bottom face direction. GetRebarDims adds
 * matching dimensions, a leader and a numbered tag. Both work in local coordinates with the bend's
 * outer corner at the origin.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// Each slope leg is given by its horizontal and vertical projections rather than by a length
    /// and an angle.
    /// </summary>
    public class StairProtectStepRebar : PCRebar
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
        /// 上平段长度
        /// </summary>
        public double LeftStraightLength { get; set; }
        /// <summary>
        /// 左斜段m米水平长度
        /// </summary>
        public double LeftSlopeXLength { get; set; }
        /// <summary>
        /// 左斜段m米水平长度对应的垂直长度
        /// </summary>
        public double LeftSlopeYLength { get; set; }
        /// <summary>
        /// 下平段长度
        /// </summary>
        public double BelowStraightLength { get; set; }
        /// <summary>
        /// 右斜段n度垂直长度
        /// </summary>
        public double BelowSlopeYLength { get; set; }
        /// <summary>
        /// 右斜段n度垂直长度对应的水平长度
        /// </summary>
        public double BelowSlopeXLength { get; set; }
        /// <summary>
        /// 半圆的半径
        /// </summary>
        public double CornerRadius { get; set; }
    }
    public static class StairProtectStepRebarExtensions
    {
        /// <summary>
        /// 获取护角筋图块的名称
        /// </summary>
        /// <param name="rebar"></param>
        /// <returns></returns>
        public static string GetBlockName(this StairProtectStepRebar rebar)
        {
            // Casting each double to int truncates it, so 150.2 and 150.9 both give 150 and such
            // rebars share a block.
            return String.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}-{8}-{9}", rebar.Name, rebar.Diameter, rebar.Length, (int)rebar.LeftStraightLength, (int)rebar.LeftSlopeXLength, (int)rebar.LeftSlopeYLength, (int)rebar.BelowStraightLength, (int)rebar.BelowSlopeYLength, (int)rebar.BelowSlopeXLength, (int)rebar.CornerRadius);
        }
        /// <summary>
        /// 查询钢筋的质量(kg)
        /// </summary>
        /// <param name="rebar"></param>
        /// <returns></returns>
        public static double GetQuality(this StairProtectStepRebar rebar)
        {
            // The table is indexed by Diameter, so the diameter must be one of its entries.
            double quality = XBConfig.RebarQuality[rebar.Diameter]/1000;
            double weight = quality * rebar.Length;//钢筋总质量
            return weight;
        }
        /// <summary>
        /// 绘制护角筋正立面图块
        /// </summary>
        /// <param name="rebar"></param>
        /// <param name="pcStair"></param>
        /// <returns></returns>
        public static DxfBlock DrawFront(this StairProtectStepRebar rebar, PCStair pcStair)
        {
            DxfBlock stairProtectStepRebar = new DxfBlock(rebar.GetBlockName() + "-Front");
            var y = new Vector2D(0, 1);
            var x = new Vector2D(1, 0);
            // Adding +x to the bottom face direction bisects the two directions when that
            // direction has unit length. The result is the miter line at the knee between the flat
            // leg and the upper slope.
            var topFaceLineDirection = new Vector2D(pcStair.BottomFaceLineDirection.X, pcStair.BottomFaceLineDirection.Y) + x;
            // The cross product with Z gives (dy, -dx), which is perpendicular to the bottom face
            // direction. It squares off both slope ends by offsetting their end points ±r.
            var leftFaceLineDirection = pcStair.BottomFaceLineDirection.CrossProduct(XYZ.BasisZ);
            var leftDir = new Vector2D(leftFaceLineDirection.X, leftFaceLineDirection.Y);
            topFaceLineDirection.Normalize();
            double diameter = rebar.Diameter;
            double r = rebar.Diameter * 0.5;
            double pi2 = Math.PI / 2;
            double topFaceDirectionAngle = topFaceLineDirection.GetAngle();
            // Dividing r by the sine of the miter's angle gives how far along the miter one moves
            // to shift y by r. For a 60° miter and r = 5 this is about 5.77, which puts the knee
            // corners on y = 0 and y = -Diameter.
            double topFaceLength = r / Math.Sin(topFaceDirectionAngle);
            double conorRadius = rebar.CornerRadius;
            var buttonFaceLineDirection = new Vector2D(-pcStair.BottomFaceLineDirection.X, -pcStair.BottomFaceLineDirection.Y) + y;
            buttonFaceLineDirection.Normalize();
            var buttomFaceDirectionAngle = Vector2D.GetAngle(new Vector2D(-pcStair.BottomFaceLineDirection.X, -pcStair.BottomFaceLineDirection.Y), buttonFaceLineDirection);
            // The same construction for the lower knee, measured against the reversed bottom
            // direction, so its corners lie r from the lower slope's centerline.
            var buttomFaceLength = r / Math.Sin(buttomFaceDirectionAngle);
            DxfLwPolyline front = new DxfLwPolyline();
            front.Closed = true;
            DxfLwPolyline.VertexCollection vertices = new DxfLwPolyline.VertexCollection();
            // The base points are centerline points. The upper leg's centerline is at y = -r and
            // the vertical leg's at x = -r, so the outer edges fall on y = 0 and x = 0.
            var basePoint1 = new Point2D(-rebar.LeftStraightLength - rebar.LeftSlopeXLength, rebar.LeftSlopeYLength - r);
            var basePoint2 = new Point2D(-rebar.LeftStraightLength, -r);
            var basePoint3 = new Point2D(-r, -rebar.BelowStraightLength);
            var basePoint4 = new Point2D(-r + rebar.BelowSlopeXLength, -rebar.BelowStraightLength - rebar.BelowSlopeYLength);
            vertices.Add(new DxfLwPolyline.Vertex(new Point2D(-diameter, -r - conorRadius)));//上平段最下方的点，边依次从上往下布点，切圆弧时注意切线方向与角度方向
            // The inner bend has radius CornerRadius - r, from (-Diameter, -r - CornerRadius)
            // counter-clockwise to (-r - CornerRadius, -Diameter).
            vertices.Add(new DxfLwPolyline.Vertex(new Point2D(-diameter, -r - conorRadius), DxfVertex2D.GetBulgeFromIncludedAngle(pi2)));
            vertices.Add(new Point2D(-r - conorRadius, -diameter));
            // The inner edge runs to the upper knee and across the square end. The outer edge
            // comes back to the top, where a clockwise arc of radius CornerRadius + r turns down
            // the right side.
            vertices.Add((basePoint2 - topFaceLineDirection * topFaceLength));
            vertices.Add((basePoint1 - leftDir * r));
            vertices.Add((basePoint1 + leftDir * r));
            vertices.Add((basePoint2 + topFaceLineDirection * topFaceLength));
            vertices.Add(new Point2D(-r - conorRadius, 0));
            vertices.Add(new DxfLwPolyline.Vertex(new Point2D(-r - conorRadius, 0), DxfVertex2D.GetBulgeFromIncludedAngle(-pi2)));
            vertices.Add(new DxfLwPolyline.Vertex(new Point2D(0, -r - conorRadius)));//下平段最下方的点，边依次从上往下布点，切圆弧时注意切线方向与角度方向
            // The lower route visits the outer knee, the squared slope end and the inner knee, and
            // closing the polyline returns to the first inner-bend point.
            vertices.Add(basePoint3 + buttonFaceLineDirection * buttomFaceLength);
            vertices.Add((basePoint4 + leftDir * r));
            vertices.Add((basePoint4 - leftDir * r));
            vertices.Add((basePoint3 - buttonFaceLineDirection * buttomFaceLength));
            front.Vertices.AddRange(vertices);
            stairProtectStepRebar.Entities.Add(front);
            return stairProtectStepRebar;
        }
        /// <summary>
        /// 绘制角筋标注（单元钢筋）
        /// </summary>
        /// <param name="stairRebar"></param>
        /// <param name="modelBase"></param>
        /// <param name="rebarIndex"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetRebarDims(this StairProtectStepRebar stairRebar, ModelBase modelBase, int rebarIndex)
        {
            var list = new List<DxfEntity>();
            //绘制角筋标注
            list.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(-stairRebar.LeftStraightLength, 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            list.Add(DrawEx.AlignedDimension(new Point2D(-stairRebar.LeftStraightLength, 0), new Point2D(-stairRebar.LeftStraightLength - stairRebar.LeftSlopeXLength, stairRebar.LeftSlopeYLength), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            list.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(0, -stairRebar.BelowStraightLength), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            list.Add(DrawEx.AlignedDimension(new Point2D(stairRebar.BelowSlopeXLength, -stairRebar.BelowStraightLength - stairRebar.BelowSlopeYLength), new Point2D(0, -stairRebar.BelowStraightLength), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            //引线
            var leader = new DxfLeader(modelBase.HeaderStyle);
            leader.Layer = modelBase.GetLayer(XBConfig.PCText);
            // A fixed leader runs from just below the origin to a tag at (200,-182) that shows
            // rebarIndex.
            leader.Origin = (Point3D)new Point2D(0, -10);
            leader.Vertices.Add(leader.Origin);
            leader.Vertices.Add((Point3D)new Point2D(100, -182));
            leader.Vertices.Add((Point3D)new Point2D(150, -182));
            leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            list.Add(leader);
            //数值标注
            var number = new DxfInsert(modelBase.GetNumHeader(String.Format("{0}", rebarIndex)), new Point3D(200, -182, 0))
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };
            list.Add(number);
            return list;
        }
    }
}
