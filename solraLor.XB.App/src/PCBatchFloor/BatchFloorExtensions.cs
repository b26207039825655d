/*
 * Finds the parts of a floor outline's bounding box that the floor does not cover and reports, for
 * each of the four box corners, the width and height of the region touching it. GetFloorCorners
 * subtracts the outline from its bounding rectangle with Clipper and passes the leftover regions
 * through DeleteUselessSeg. DeleteUselessSeg slices regions with more than four vertices into
 * strips and drops thin pieces. GetCorner then matches each region to a box corner. The remaining
 * members convert points between Point2i/Point2D, Clipper IntPoint and Revit XYZ/Line, which
 * DeleteUselessSeg uses to intersect strips and measure edge lengths.
 */
using PC.Core.Base;
using System.Collections.Generic;
using System.Linq;
using WW.Math;
using ClipperLib;
using solraLor.XB.Utilities.Extension;
using PC.Core.Model;
using Autodesk.Revit.DB;

namespace solraLor.XB.App.PCBatchFloor
{
    public static class BatchFloorExtensions
    {
        /// <summary>
        /// 获取楼板上的转角逻辑
        /// </summary>
        /// <param name="modelPoints">楼板轮廓点</param>
        public static FloorCornelModel GetFloorCorners(this List<Point2i> modelPoints)
        {

            FloorCornelModel floorCornel = new FloorCornelModel();

            // Min and Max need a non-empty list; these four values define the axis-aligned
            // bounding box of the outline.
            var minx = modelPoints.Min(x => x.X);
            var maxx = modelPoints.Max(x => x.X);
            var miny = modelPoints.Min(x => x.Y);
            var maxy = modelPoints.Max(x => x.Y);

            // Box corners in the order used below: r0 lower-left, r1 upper-left, r2 lower-right,
            // r3 upper-right, matching the properties assigned at the end.
            Point2D r0 = new Point2D(minx, miny);
            Point2D r1 = new Point2D(minx, maxy);
            Point2D r2 = new Point2D(maxx, miny);
            Point2D r3 = new Point2D(maxx, maxy);

            //试产筛选
            CornerModel resultCorner0 = new CornerModel();
            CornerModel resultCorner1 = new CornerModel();
            CornerModel resultCorner2 = new CornerModel();
            CornerModel resultCorner3 = new CornerModel();

            List<IntPoint> borderPathPoints = new List<IntPoint>()
                {
                    new IntPoint(minx,miny),
                    new IntPoint(maxx,miny),
                    new IntPoint(maxx,maxy),
                    new IntPoint(minx,maxy)
                };

            // Subject is the bounding rectangle and clip is the outline, so ctDifference leaves
            // the parts of the box the floor does not cover. For an L outline
            // (0,0),(100,0),(100,50),(50,50),(50,100),(0,100) the result is the square from
            // (50,50) to (100,100).
            var c = new ClipperLib.Clipper();
            c.AddPath(borderPathPoints, PolyType.ptSubject, true);
            c.AddPath(GetClipperVertex(modelPoints), PolyType.ptClip, true);

            List<List<IntPoint>> r = new List<List<IntPoint>>();
            c.Execute(ClipType.ctDifference, r);
            // When the outline fills its box the result is empty and all four corners keep the
            // freshly constructed CornerModel.
            if (r.Count > 0)
            {
                List<List<Point2D>> cornerResults = r.Select(x => x.Select(y => y.GetPoint2D()).ToList()).ToList();
                cornerResults = DeleteUselessSeg(cornerResults);
                foreach (var cornerResult in cornerResults)
                {
                    // Each corner takes the first region that touches it; once IsHaveCorner is
                    // set, later regions are not tested against it. In the L example only r3
                    // (100,100) is a vertex of the square, so RightUpCorner gets Xlength 50 and
                    // Ylength 50.
                    if (!resultCorner0.IsHaveCorner)
                    {
                        resultCorner0 = GetCorner(r0, cornerResult);
                    }
                    if (!resultCorner1.IsHaveCorner)
                    {
                        resultCorner1 = GetCorner(r1, cornerResult);
                    }
                    if (!resultCorner2.IsHaveCorner)
                    {
                        resultCorner2 = GetCorner(r2, cornerResult);
                    }
                    if (!resultCorner3.IsHaveCorner)
                    {
                        resultCorner3 = GetCorner(r3, cornerResult);
                    }
                }
            }
            floorCornel.LeftDownCorner = resultCorner0;
            floorCornel.LeftUpCorner = resultCorner1;
            floorCornel.RightDownCorner = resultCorner2;
            floorCornel.RightUpCorner = resultCorner3;
            return floorCornel;
        }

        /// <summary>
        /// 获取此图形的角点是什么类型
        /// </summary>
        /// <param name="refrenctPoint">需要匹配的角</param>
        /// <param name="shape">匹配后的超格板形状</param>
        public static CornerModel GetCorner(Point2D refrenctPoint, List<Point2D> shape)
        {
            // A vertex at a distance under 1 from the reference point counts as a match; the
            // lengths are then the extents of the whole shape, not of the edges meeting at that
            // vertex. With no match the returned model is the unset new instance.
            CornerModel corner = new CornerModel();
            foreach (var point in shape)
            {
                var distance = (point - refrenctPoint).GetLength();
                //这里出现差异
                if (distance < 1)
                {
                    corner.IsHaveCorner = true;
                    corner.Xlength = (shape.Max(po => po.X) - shape.Min(po => po.X)).GetInt();
                    corner.Ylength = (shape.Max(po => po.Y) - shape.Min(po => po.Y)).GetInt();
                    break;
                }
            }
            return corner;
        }

        /// <summary>
        /// cliper算法
        /// </summary>
        public static List<IntPoint> GetClipperVertex(List<Point2i> points)
        {
            // This Point2i version is not an extension method; GetFloorCorners calls it directly
            // to feed the outline to Clipper as the clip path.
            return points.Select(point => new IntPoint(point.X, point.Y)).ToList();
        }

        /// <summary>
        /// cliper用的方法
        /// </summary>
        public static List<IntPoint> GetClipperVertex(this List<Point2D> points)
        {
            // Passes the double coordinates straight to IntPoint's double constructor, without the
            // GetInt step that ToIntPoint applies.
            return points.Select(point => new IntPoint(point.X, point.Y)).ToList();
        }

        /// <summary>
        /// cliper格式的点转换为wwmath格式的点
        /// </summary>
        public static Point2D GetPoint2D(this IntPoint intPoint)
        {
            return new Point2D(intPoint.X, intPoint.Y);
        }

        /// <summary>
        /// 获取边线之间的线段
        /// </summary>
        public static List<Line> GetPolySegment(List<Point2D> vertices)
        {
            // Produces one Revit Line per edge, including the closing edge from the last vertex
            // back to the first, so a ring of n points yields n lines, all at Z 0.
            List<Line> segments = new List<Line>();
            var count = vertices.Count;
            for (int i = 0; i < count; i++)
            {
                Point2D startVertice = vertices[i];
                Point2D endVertice = new Point2D();
                if (i == count - 1)
                {
                    endVertice = vertices[0];
                }
                else
                {
                    endVertice = vertices[i + 1];
                }
                Line line = Line.CreateBound(startVertice.ToPoint3d(), endVertice.ToPoint3d());
                segments.Add(line);
            }
            return segments;
        }

        /// <summary>
        /// 点转换为XYZ
        /// </summary>
        public static XYZ ToPoint3d(this Point2D point)
        {
            return new XYZ(point.X, point.Y, 0);
        }

        /// <summary>
        /// 删除无用边
        /// </summary>
        public static List<List<Point2D>> DeleteUselessSeg(List<List<Point2D>> cornerResults)
        {
            // Regions with four or fewer vertices pass through unchanged; more complex regions are
            // replaced by their pieces, so the output can hold more lists than the input.
            List<List<Point2D>> results = new List<List<Point2D>>();
            foreach (var cornerResult in cornerResults)
            {
                if (cornerResult.Count <= 4)
                {
                    results.Add(cornerResult);
                    continue;
                }
                // Distinct sorted coordinates give the cut positions; each pair of consecutive
                // values bounds one strip.
                List<int> xs = cornerResult.Select(t => t.X.GetInt()).Distinct().OrderBy(t => t).ToList();
                List<int> ys = cornerResult.Select(t => t.Y.GetInt()).Distinct().OrderBy(t => t).ToList();
                var ymin = ys.First();
                var ymax = ys.Last();
                var xmin = xs.First();
                var xmax = xs.Last();
                // A region wider than tall is cut into vertical strips between distinct X values;
                // otherwise, including equal extents, it is cut into horizontal strips between
                // distinct Y values. For an L region with X values 0, 30, 100 and Y values 0, 20,
                // 50, the width 100 exceeds the height 50, so strips 0-30 and 30-100 are each
                // intersected with it.
                if ((xmax - xmin) > (ymax - ymin))
                {
                    for (int i = 0; i < xs.Count - 1; i++)
                    {
                        var x1 = xs[i];
                        var x2 = xs[i + 1];
                        var c1 = new ClipperLib.Clipper();
                        List<IntPoint> borderPathPointsx = new List<IntPoint>()
                        {
                            new IntPoint(x1,ymin),
                            new IntPoint(x2,ymin),
                            new IntPoint(x2,ymax),
                            new IntPoint(x1,ymax)
                        };
                        c1.AddPath(cornerResult.GetClipperVertex(), PolyType.ptSubject, true);
                        c1.AddPath(borderPathPointsx, PolyType.ptClip, true);
                        List<List<IntPoint>> result = new List<List<IntPoint>>();
                        c1.Execute(ClipType.ctIntersection, result);
                        if (result.Count > 0)
                        {//有结果
                            foreach (var rs in result)
                            {
                                var a = rs.Select(x => x.GetPoint2D()).ToList();
                                var ls = GetPolySegment(a);
                                // A piece is kept only when every one of its edges is longer than
                                // 5, which drops thin slivers the strip cutting can produce.
                                var minl = ls.Min(x => x.Length);
                                if (minl > 5)
                                {
                                    results.Add(a);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Mirror of the vertical-strip branch: each strip spans the full X range
                    // between two neighbouring Y values.
                    for (int i = 0; i < ys.Count - 1; i++)
                    {
                        var y1 = ys[i];
                        var y2 = ys[i + 1];
                        var c1 = new ClipperLib.Clipper();
                        List<IntPoint> borderPathPointsY = new List<IntPoint>()
                        {
                            new IntPoint(xmin,y1),
                            new IntPoint(xmax,y1),
                            new IntPoint(xmax,y2),
                            new IntPoint(xmin,y2)
                        };
                        // Same conversion as GetClipperVertex in the other branch but with
                        // rounding through GetInt, so the two branches can differ on
                        // fractional coordinates.
                        c1.AddPath(cornerResult.Select(t => t.ToIntPoint()).ToList(), PolyType.ptSubject, true);
                        c1.AddPath(borderPathPointsY, PolyType.ptClip, true);
                        List<List<IntPoint>> result = new List<List<IntPoint>>();
                        c1.Execute(ClipType.ctIntersection, result);
                        if (result.Count > 0)
                        {
                            foreach (var rs in result)
                            {
                                var a = rs.Select(x => x.GetPoint2D()).ToList();
                                var ls = GetPolySegment(a);
                                // Same edge-length filter as in the vertical-strip branch.
                                var minl = ls.Min(x => x.Length);
                                if (minl > 5)
                                {
                                    results.Add(a);
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// WWmath点转换为cliper格式的点
        /// </summary>
        public static IntPoint ToIntPoint(this Point2D point)
        {
            // Used only by the horizontal-strip branch of DeleteUselessSeg.
            return new IntPoint(point.X.GetInt(), point.Y.GetInt());
        }

    }
}
