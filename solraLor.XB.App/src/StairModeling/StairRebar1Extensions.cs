/*
 * Turns a stair bar with one straight run and one sloped run into drawing data: a size-based block
 * name, a closed front outline, a quantity figure, and dimension, leader and number entities. The
 * outline and the dimensions share one frame, with the bar end at the origin, the straight run
 * toward negative X and, for positive sizes, the slope rising to the left.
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
    public static class StairRebar1Extensions
    {
        public static string GetBlockName(this StairRebar1 stairRebar1)
        {
            // Lengths are truncated to int, so bars whose name, diameter, length and truncated run
            // sizes match get the same block name.
            return $"{stairRebar1.Name}-{stairRebar1.Diameter}-{stairRebar1.Length}-" +
                   $"{(int) stairRebar1.StartStraightLength}-" +
                   $"{(int) stairRebar1.SlopeHorizontalLength}-" +
                   $"{(int) stairRebar1.SlopeVerticalLength}";
        }

        public static DxfBlock DrawFront(this StairRebar1 stairRebar1, PCStair pcStair)
        {
            var block = new DxfBlock(GetBlockName(stairRebar1) + "-Front");
            var vertices = Vertices(stairRebar1, pcStair);
            var lwPolyline = new DxfLwPolyline { Closed = true };
            lwPolyline.Vertices.AddRange(vertices);
            block.Entities.Add(lwPolyline);

            return block;
        }

        public static double GetQuality(this StairRebar1 rebar)
        {
            // The table value for the diameter is divided by 1000 and multiplied by Length; for
            // example, a value of 0.888 and a Length of 2000 give 1.776.
            var volPerMeter = XBConfig.RebarQuality[rebar.Diameter] / 1000.0;
            var vol = volPerMeter * rebar.Length;
            return vol;
        }

        private static Point2D[] Vertices(StairRebar1 stairRebar1, PCStair pcStair)
        {
            // angle
            var axisX = new Vector2D(1, 0);
            var axisY = new Vector2D(0, 1);
            // The bend corner p1 on the centerline is shifted ±dL along the normalized dirA to
            // give the outline's two bend corners; with d = 6 and a dirA angle of 60 degrees, dL ≈
            // 6 / 0.866 ≈ 6.93.
            var dirA = new Vector2D(pcStair.BottomFaceLineDirection.X, pcStair.BottomFaceLineDirection.Y) + axisX;
            var axisVector = pcStair.BottomFaceLineDirection.CrossProduct(XYZ.BasisZ);
            var dirB = new Vector2D(axisVector.X, axisVector.Y);
            dirA.Normalize();
            axisX.Normalize();
            axisY.Normalize();

            var dia = stairRebar1.Diameter;
            var d = dia * 0.5;
            var angle = dirA.GetAngle();
            var dL = d / Math.Sin(angle);

            var topLinePoint = new Point2D(-stairRebar1.StartStraightLength - stairRebar1.SlopeHorizontalLength,
                stairRebar1.SlopeVerticalLength + d);

            var p1 = Point2D.Zero + axisX * -stairRebar1.StartStraightLength + axisY * d;
            // dirB is perpendicular to the bottom face direction, so p2 and p3 sit half a diameter
            // either side of the top end of the centerline.
            var p2 = topLinePoint - dirB * d;
            var p3 = topLinePoint + dirB * d;

            // The vertices go out along one edge and back along the other, ending at (0, dia), so
            // the straight run spans y = 0 to y = dia.
            var points = new Point2D[6];
            points[0] = Point2D.Zero;
            points[1] = p1 - dirA * dL;
            points[2] = p2;
            points[3] = p3;
            points[4] = p1 + dirA * dL;
            points[5] = Point2D.Zero + axisY * dia;

            return points;
        }

        public static List<DxfEntity> GetRebarDims(this StairRebar1 stairRebar1, ModelBase modelBase, int rebarIndex)
        {
            var xbEntities = new List<DxfEntity>();

            // Both dimensions are measured from y = 0: the straight run with offset -200, then the
            // sloped run up to the top end with offset 200.
            xbEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0),
                new Point2D(-stairRebar1.StartStraightLength, 0), -200, modelBase.DimSubStyle,
                modelBase.GetLayer(XBConfig.PCDim)));
            xbEntities.Add(DrawEx.AlignedDimension(new Point2D(-stairRebar1.StartStraightLength, 0),
                new Point2D(-stairRebar1.StartStraightLength - stairRebar1.SlopeHorizontalLength,
                    stairRebar1.SlopeVerticalLength), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            var leader = new DxfLeader(modelBase.HeaderStyle) {Layer = modelBase.GetLayer(XBConfig.PCText)};
            leader.Origin = new Point2D(0, 0);
            leader.Vertices.Add(leader.Origin);
            leader.Vertices.Add(new Point2D(100, -200 + 28));
            leader.Vertices.Add(new Point2D(100 + 50, -200 + 28));
            leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            xbEntities.Add(leader);

            // The leader bends at (100, -172), and the number block for rebarIndex is inserted 50
            // units past its end, at (200, -172).
            var insert = new DxfInsert(modelBase.GetNumHeader($"{rebarIndex}"), new Point3D(200, -200 + 28, 0))
                {Layer = modelBase.GetLayer(XBConfig.PCText)};
            xbEntities.Add(insert);

            return xbEntities;
        }
    }
}
