/*
 * Extends the stair bar with an optional end straight run and draws it in the same way as
 * StairRebar1. When EndStraightLength exceeds 10, the outline becomes eight points that start at
 * the end-run tip and run toward positive X and downward. In that case the dimensions gain a third
 * measurement and report an offset to the caller. Otherwise the outline and dimensions match
 * StairRebar1's.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB.PC;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.StairModeling
{
    public class StairRebar2: StairRebar1
    {
        /// <summary>
        /// Runs of 10 or less are treated as absent by both the outline code and the dimension
        /// code.
        /// </summary>
        public double EndStraightLength { get; set; }

       
    }

    public static class StairRebar2Extensions
    {
        public static string GetBlockName(this StairRebar2 stairRebar2)
        {
            // Unlike StairRebar1's name, this one adds the truncated end run, so a zero end run
            // still gives a distinct name ending in -0.
            return $"{stairRebar2.Name}-{stairRebar2.Diameter}-{stairRebar2.Length}-" +
                   $"{(int)stairRebar2.StartStraightLength}-" +
                   $"{(int)stairRebar2.SlopeHorizontalLength}-" +
                   $"{(int)stairRebar2.SlopeVerticalLength}-" +
                   $"{(int)stairRebar2.EndStraightLength}";
        }

        public static DxfBlock DrawFront(this StairRebar2 stairRebar2, PCStair pcStair)
        {
           var block = new DxfBlock(GetBlockName(stairRebar2) + "-Front");
            var vertices = Vertices(stairRebar2, pcStair);
            var lwPolyline = new DxfLwPolyline { Closed = true };
            lwPolyline.Vertices.AddRange(vertices);
            block.Entities.Add(lwPolyline);
           
           return block;
        }

        public static double GetQuality(this StairRebar2 rebar)
        {
            // EndStraightLength plays no part here; only the diameter's table value and Length are
            // used.
            var volPerMeter = XBConfig.RebarQuality[rebar.Diameter] / 1000.0;
            var vol = volPerMeter * rebar.Length;
            return vol;
        }

        private static Point2D[] Vertices(StairRebar2 stairRebar2, PCStair pcStair)
        {
            // angle
            var axisX = new Vector2D(1, 0);
            var axisY = new Vector2D(0, 1);
            var dirA = new Vector2D(pcStair.BottomFaceLineDirection.X, pcStair.BottomFaceLineDirection.Y) + axisX;
            var axisVector = pcStair.BottomFaceLineDirection.CrossProduct(XYZ.BasisZ);
            var dirB = new Vector2D(axisVector.X, axisVector.Y);
            dirA.Normalize();
            axisX.Normalize();
            axisY.Normalize();

            var dia = stairRebar2.Diameter;
            var d = dia * 0.5;
            var angle = dirA.GetAngle();
            var dL = d / Math.Sin(angle);

            // The same threshold of 10 is used in GetRebarDims, so an outline and its dimensions
            // always agree on whether an end run exists.
            if (stairRebar2.EndStraightLength > 10)
            {
                // The centerline lies at y = -d here, so along the end run the bar spans y = 0
                // down to y = -dia, the opposite side from the short branch.
                var p3 = Point2D.Zero + axisX * stairRebar2.EndStraightLength - axisY * (d);
                // Each bend corner (p3, p6) is shifted ±dL along dirA to give the two outline
                // corners, as in the short branch.
                var p4 = p3 - dirA * dL;
                var p5 = p3 + dirA * dL;

                // Example: with End 250, SlopeH 1200, SlopeV 800 and Start 300, p6 = (1450, -800)
                // and p9 = (1750, -800).
                var p6 = Point2D.Zero + axisX * (stairRebar2.EndStraightLength +
                                                 stairRebar2.SlopeHorizontalLength) - axisY * stairRebar2.SlopeVerticalLength;
                var p7 = p6 - dirA * dL;
                var p8 = p6 + dirA * dL;

                var p9 = Point2D.Zero + axisX * (stairRebar2.EndStraightLength +
                                                 stairRebar2.SlopeHorizontalLength +
                                                 stairRebar2.StartStraightLength) - axisY * (stairRebar2.SlopeVerticalLength);
                // p10 and p11 square off the far end half a diameter below and above the
                // centerline.
                var p10 = p9 - axisY * (d);
                var p11 = p9 + axisY * (d);

                var points = new Point2D[8];
                // The order walks out along one edge (p5, p8, p11) and back along the other (p10,
                // p7, p4) to (0, -dia), so the closed polyline traces the outline without crossing
                // itself.
                points[0] = Point2D.Zero;
                points[1] = p5;
                points[2] = p8;
                points[3] = p11;
                points[4] = p10;
                points[5] = p7;
                points[6] = p4;
                points[7] = Point2D.Zero - axisY * dia;

                return points;
            }
            else
            {
                // This is the same six-point outline as StairRebar1's, rising to the left from the
                // origin.
                var topLinePoint = new Point2D(-stairRebar2.StartStraightLength - stairRebar2.SlopeHorizontalLength,
                    stairRebar2.SlopeVerticalLength + d);

                var p1 = Point2D.Zero + axisX * -stairRebar2.StartStraightLength + axisY * d;
                var p2 = topLinePoint - dirB * d;
                var p3 = topLinePoint + dirB * d;

                var points = new Point2D[6];
                points[0] = Point2D.Zero;
                points[1] = p1 - dirA * dL;
                points[2] = p2;
                points[3] = p3;
                points[4] = p1 + dirA * dL;
                points[5] = Point2D.Zero + axisY * dia;

                return points;
            }
        }

        public static List<DxfEntity> GetRebarDims(this StairRebar2 stairRebar, ModelBase modelBase, int rebarIndex, out Vector2D Off)
        {
            // Off stays zero unless an end run is dimensioned.
            Off = Vector2D.Zero;
            var xbEntities = new List<DxfEntity>();

            xbEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0),
                new Point2D(-stairRebar.StartStraightLength, 0), -200, modelBase.DimSubStyle,
                modelBase.GetLayer(XBConfig.PCDim)));

            xbEntities.Add(DrawEx.AlignedDimension(new Point2D(-stairRebar.StartStraightLength, 0),
                new Point2D(-stairRebar.StartStraightLength - stairRebar.SlopeHorizontalLength,
                    stairRebar.SlopeVerticalLength), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            if (stairRebar.EndStraightLength > 10)
            {
                // The third dimension measures the end run along y = SlopeVerticalLength, from its
                // far end to the top of the slope, with offset -200.
                xbEntities.Add(DrawEx.AlignedDimension(
                    new Point2D(-stairRebar.StartStraightLength - stairRebar.SlopeHorizontalLength -
                                stairRebar.EndStraightLength,
                        stairRebar.SlopeVerticalLength), new Point2D(
                        -stairRebar.StartStraightLength - stairRebar.SlopeHorizontalLength,
                        stairRebar.SlopeVerticalLength), -200, modelBase.DimSubStyle,
                    modelBase.GetLayer(XBConfig.PCDim)));
                // Off is the far end of the end run in the dimension frame; with Start 300, SlopeH
                // 1200, SlopeV 800 and End 250 it is (-1750, 800).
                Off =
                    new Vector2D(
                        -stairRebar.StartStraightLength - stairRebar.SlopeHorizontalLength  - stairRebar.EndStraightLength,
                        stairRebar.SlopeVerticalLength);
            }

            // The leader and number block are placed as for StairRebar1, at (100, -172) and (200,
            // -172).
            var leader = new DxfLeader(modelBase.HeaderStyle) {Layer = modelBase.GetLayer(XBConfig.PCText)};
            leader.Origin = new Point2D(0, 0);
            leader.Vertices.Add(leader.Origin);
            leader.Vertices.Add(new Point2D(100, -200 + 28));
            leader.Vertices.Add(new Point2D(100 + 50, -200 + 28));
            leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            xbEntities.Add(leader);

            var insert = new DxfInsert(modelBase.GetNumHeader($"{rebarIndex}"), new Point3D(200, -200 + 28, 0))
                {Layer = modelBase.GetLayer(XBConfig.PCText)};
            xbEntities.Add(insert);

            return xbEntities;
        }
    }
}
