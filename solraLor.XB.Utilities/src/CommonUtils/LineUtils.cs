/*
 * Geometry helpers for Revit curves. They find midpoints and intersections, merge parallel lines
 * that overlap or lie close together, chain loose segments into a connected sequence, and offset
 * closed loops. They also list loop vertices and fit a smallest-area rectangle around a set of
 * lines. Several methods change the list passed in: JoinLines removes the lines it absorbs, and
 * both Orderlines overloads empty their input. Output of Orderlines can feed ZoomPlusLines, which
 * appends segments one after another into a CurveLoop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.Utilities.CommonUtils
{
    public static class LineUtils
    {
        /// <summary>
        ///     获取线的中点
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static XYZ GetCurveCenter(this Curve curve)
        {
            // For an arc this returns the circle centre rather than a point on the curve; other
            // curves give the chord midpoint, e.g. (0,0,0)-(2,4,0) gives (1,2,0).
            var xyz = XYZ.Zero;

            if (curve is Arc)
                xyz = (curve as Arc).Center;
            else
                xyz = (curve.GetEndPoint(0).Add(curve.GetEndPoint(1))) * 0.5;

            return xyz;
        }

        /// <summary>
        ///     获取两线交点
        /// </summary>
        /// <param name="curve1"></param>
        /// <param name="curve2"></param>
        /// <returns></returns>
        public static XYZ GetIntersectPoint(this Curve curve1, Curve curve2)
        {
            IntersectionResultArray iResultArray;

            // Only the first entry of the result array is used; no intersection leaves the array
            // null and the method returns null.
            curve1.Intersect(curve2, out iResultArray);
            if (iResultArray == null)
                return null;

            return
                iResultArray[0].XYZPoint;
        }

        /// <summary>
        ///     合并线
        /// </summary>
        /// <param name="lines">待合并的线list</param>
        /// <param name="range">若相交，保留范围</param>
        /// <returns></returns>
        public static List<Line> JoinLines(List<Line> lines, double range)
        {
            //最终返回的线
            var lineAll = new List<Line>();
            // Each line lines[i] becomes the seed of one merged line, built from its own endpoints
            // plus the endpoints of every other line absorbed into it.
            for (var i = 0; i < lines.Count; i++)
            {
                //相交点集合
                var intersectPoints = new List<XYZ>();

                lines[i].CenterPoint();
                // The seed is stretched 1000 units at both ends, so the intersection test and
                // distance check treat it as nearly an infinite line through lines[i].
                var srcline = Line.CreateBound(lines[i].GetEndPoint(0) - lines[i].Direction * 1000,
                    lines[i].GetEndPoint(1) + lines[i].Direction * 1000);
                intersectPoints.Add(lines[i].GetEndPoint(0));
                intersectPoints.Add(lines[i].GetEndPoint(1));
                for (var j = 0; j < lines.Count; j++)
                {
                    if (i == j) continue;
                    var line1 = lines[j];
                    var p1 = line1.GetEndPoint(0);
                    var p2 = line1.GetEndPoint(1);
                    var center1 = line1.CenterPoint();
                    // The perpendicular distance from the other line's centre to the stretched
                    // seed is rounded to 2 decimals. A tiny offset therefore counts as 0 and is
                    // treated as collinear.
                    var distAnce = Math.Round(srcline.Distance(center1), 2);
                    //f 比较和line1是否共线
                    if (!XYZUtils.CheckDirection(srcline.Direction, line1.Direction, 2)) continue;

                    //计算下交点大约范围，相交或者在指定的距离范围都继续处理
                    IntersectionResultArray results = null;
                    // Subset, Superset and Equal are taken as overlap and always merge. Any other
                    // outcome merges only when the rounded distance is below range.
                    switch (srcline.Intersect(line1, out results))
                    {
                        case SetComparisonResult.Subset:
                        case SetComparisonResult.Superset:
                        case SetComparisonResult.Equal:
                            //相交
                            break;
                        //check distance
                        default:
                            if (distAnce >= range) continue;
                            break;
                    }

                    // A parallel line at distance d has both endpoints shifted by d along the seed
                    // direction crossed with +Z or -Z. The sign depends on XYZUtils.IsAbove for
                    // p1.
                    if (distAnce > 0) // 若不在一条直线，则偏移线
                    {
                        //偏移方向
                        XYZ offectDir = null;
                        if (XYZUtils.IsAbove(srcline, p1))
                            offectDir = srcline.Direction.CrossProduct(XYZ.BasisZ);
                        else
                            offectDir = srcline.Direction.CrossProduct(-XYZ.BasisZ);

                        var pp1 = p1 + offectDir * distAnce;
                        intersectPoints.Add(pp1);
                        var pp2 = p2 + offectDir * distAnce;
                        intersectPoints.Add(pp2);
                        // An absorbed line is removed from the caller's list, so it never seeds a
                        // line of its own. The j-- keeps the loop from skipping the element that
                        // slides into slot j.
                        lines.RemoveAt(j);
                        j--;
                    }
                    else //在一条直线则添加交点
                    {
                        intersectPoints.Add(p1);
                        intersectPoints.Add(p2);
                        lines.RemoveAt(j);
                        j--;
                    }
                }

                // After XYZUtils.XYZSort, the first and last points are taken as the ends of the
                // merged line. If the sort orders points along the line, seeds (0,0)-(1,0) and
                // (2,0)-(3,0) merge into (0,0)-(3,0).
                XYZUtils.XYZSort(intersectPoints);
                var point1 = intersectPoints.First();
                var point2 = intersectPoints.Last();
                // A span shorter than 0.0027 produces no output line for this seed.
                if ((point1 - point2).GetLength() < 0.0027) continue;
                var fline = Line.CreateBound(point1, point2);
                lineAll.Add(fline); // 处理好的线加入集合
            }
            return lineAll;
        }

        /// <summary>
        ///     根据list<Line> 获取角点
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static List<XYZ> GetLinePoints(this List<Line> lines)
        {
            // Each line contributes only its start point. For a chained closed loop this gives
            // every corner once, in loop order.
            var xyzList = new List<XYZ>();

            foreach (var line in lines)
            {
                xyzList.Add(line.GetEndPoint(0));
            }
            return xyzList;
        }

        /// <summary>
        /// Collects distinct endpoints in first-seen order. A point is skipped when any stored
        /// point lies within 0.01 of it, so shared corners appear once.
        /// </summary>
        public static List<XYZ> GetLineToPoints(List<Line> lines)
        {
            var xyzList = new List<XYZ>();

            foreach (var line in lines)
            {
                var sPoint = line.GetEndPoint(0);
                var ePoint = line.GetEndPoint(1);
                if (xyzList.Any())
                {
                    if (!xyzList.Where(a => a.DistanceTo(sPoint) < 0.01).Any())
                    {
                        xyzList.Add(sPoint);
                    }
                    if (!xyzList.Where(a => a.DistanceTo(ePoint) < 0.01).Any())
                    {
                        xyzList.Add(ePoint);
                    }
                }

                else
                {
                    xyzList.Add(sPoint);
                    xyzList.Add(ePoint);
                }
            }

            return xyzList;
        }


        /// <summary>
        ///     根据list<Cure> 获取角点
        /// </summary>
        /// <param name="curves"></param>
        /// <returns></returns>
        public static List<XYZ> GetLinePoints(List<Curve> curves)
        {
            // Both endpoints of every curve are added with no de-duplication, so a corner shared
            // by two curves appears twice.
            var xyzList = new List<XYZ>();

            foreach (var line in curves)
            {
                xyzList.Add(line.GetEndPoint(0));
                xyzList.Add(line.GetEndPoint(1));
            }
            return xyzList;
        }

        /// <summary>
        /// 线按顺序排列 Line
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static List<Line> Orderlines(List<Line> lines)
        {
            // Builds a chain starting from the first line. Each step looks for a remaining line
            // whose start, or whose end (then reversed), lies within 0.01 of the chain's current
            // end. An empty input throws from First().
            List<Line> localines = new List<Line>();
            Line val = lines.First<Line>();
            localines.Add(val);
            // The input list is consumed: it is always empty when the method returns.
            lines.Remove(val);
            while (lines.Count > 0)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (localines.Last().GetEndPoint(1).DistanceTo(lines[i].GetEndPoint(0)) < 0.01)
                    {
                        localines.Add(lines[i]);
                        lines.Remove(lines[i]);
                        break;
                    }
                    else
                    {
                        if (localines.Last().GetEndPoint(1).DistanceTo(lines[i].GetEndPoint(1)) < 0.01)
                        {
                            localines.Add(lines[i].CreateReversed() as Line);
                            lines.Remove(lines[i]);
                            break;
                        }
                        else
                        {
                            // When no remaining line touches the chain end, the rest of the input
                            // is cleared and dropped. The result then holds only the connected run
                            // from the first line.
                            if (i == lines.Count - 1)
                            {
                                lines.Clear();
                            }
                        }
                    }
                }
            }
            return localines;
        }

        /// <summary>
        /// 线按顺序排列 Curve
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static List<Curve> Orderlines(List<Curve> lines)
        {
            // Same chaining as the Line overload, for general curves; reversed curves come from
            // CreateReversed with no cast.
            List<Curve> localines = new List<Curve>();
            Curve val = lines.First<Curve>();
            localines.Add(val);
            lines.Remove(val);
            while (lines.Count > 0)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (localines.Last().GetEndPoint(1).DistanceTo(lines[i].GetEndPoint(0)) < 0.01)
                    {
                        localines.Add(lines[i]);
                        lines.Remove(lines[i]);
                        break;
                    }
                    else
                    {
                        if (localines.Last().GetEndPoint(1).DistanceTo(lines[i].GetEndPoint(1)) < 0.01)
                        {
                            localines.Add(lines[i].CreateReversed());
                            lines.Remove(lines[i]);
                            break;
                        }
                        else
                        {
                            if (i == lines.Count - 1)
                            {
                                lines.Clear();
                            }
                        }
                    }
                }
            }
            return localines;
        }

        /// <summary>
        /// 扩大轮廓 lin
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static List<Line> ZoomPlusLines(this List<Line> lines, int length)
        {
            List<Line> resCurve = new List<Line>();

            // Lines are appended in list order, so they must already form a connected sequence
            // such as Orderlines output.
            CurveLoop curve = new CurveLoop();
            foreach (Line line in lines)
            {
                curve.Append(line);
            }
            // The offset distance is given in millimetres and converted with MmToFeet. Its side is
            // fixed by the sign of length and the +Z normal.
            curve = CurveLoop.CreateViaOffset(curve, length.MmToFeet(), XYZ.BasisZ);
            foreach (Curve line in curve)
            {
                // The offset loop is cast back with as, so any segment that is not a Line becomes
                // a null entry.
                resCurve.Add(line as Line);
            }
            return resCurve;
        }

        /// <summary>
        /// 扩大轮廓 line
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="length"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static List<Line> ZoomPlusLines(List<Line> lines, int length, XYZ direction)
        {
            List<Line> resCurve = new List<Line>();

            CurveLoop curve = new CurveLoop();
            foreach (Line line in lines)
            {
                curve.Append(line);
            }
            // Same as the other overload, but the caller supplies the normal that sets the offset
            // side.
            curve = CurveLoop.CreateViaOffset(curve, length.MmToFeet(), direction);
            foreach (Curve line in curve)
            {
                resCurve.Add(line as Line);
            }
            return resCurve;
        }

        /// <summary>
        /// 获取矩形的角点和轮廓
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="needPoint"></param>
        /// <returns></returns>
        public static double GetVertexPoints(List<Line> lines, out List<XYZ> needPoint)
        {
            // Computes the axis-aligned bounding box of all endpoints in the lines' current
            // coordinates and returns its area.
            needPoint = new List<XYZ>();
            // Bounds start at the int extremes, so the first endpoint seen replaces all four.
            double minX = int.MaxValue;
            double maxX = int.MinValue;
            double minY = int.MaxValue;
            double maxY = int.MinValue;

            // All four corners take the Z of the first line's start point.
            var z = lines.First().GetEndPoint(0).Z;

            foreach (var line in lines)
            {
                var sPoint = line.GetEndPoint(0);
                var ePoint = line.GetEndPoint(1);
                var PList = new List<XYZ>();

                PList.Add(sPoint);
                PList.Add(ePoint);

                foreach (var st in PList)
                {
                    if (st.X < minX)
                    {
                        minX = st.X;
                    }
                    if (st.Y < minY)
                    {
                        minY = st.Y;
                    }
                    if (st.X > maxX)
                    {
                        maxX = st.X;
                    }
                    if (st.Y > maxY)
                    {
                        maxY = st.Y;
                    }
                }
            }

            // Corners are returned in loop order: (minX,minY), (minX,maxY), (maxX,maxY),
            // (maxX,minY).
            needPoint.Add(new XYZ(minX, minY, z));
            needPoint.Add(new XYZ(minX, maxY, z));
            needPoint.Add(new XYZ(maxX, maxY, z));
            needPoint.Add(new XYZ(maxX, minY, z));

            // length holds the longer extent and the return multiplies it by the shorter, which
            // gives the box area. Extents are compared after Round(6); for 4 by 2 the result is 2
            // × 4 = 8.
            var length = (Math.Abs(maxX - minX).Round(6) > Math.Abs(maxY - minY).Round(6) ? Math.Abs(maxX - minX) : Math.Abs(maxY - minY));

            return (Math.Abs(maxX - minX).Round(6) < Math.Abs(maxY - minY).Round(6) ?
                Math.Abs(maxX - minX) : Math.Abs(maxY - minY)) * length;
        }

        /// <summary>
        /// 获取矩形的角点
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static List<XYZ> GetRectangleVertexPoints(this List<Line> lines)
        {
            var xyzList = new List<XYZ>();
            // int.MinValue marks that no candidate box has been stored yet; afterwards it holds
            // the smallest area found.
            double minLength = int.MinValue;
            foreach (var baseline in lines)
            {
                // The frame for each baseline has X along the line, Y as the line direction
                // crossed with Z, and origin at the line's start. It is inverted so that points
                // can be expressed in the baseline's local axes.
                var trf = Transform.Identity;
                trf.BasisX = baseline.Direction;
                trf.BasisY = baseline.Direction.CrossProduct(XYZ.BasisZ);
                trf.BasisZ = XYZ.BasisZ;
                trf.Origin = baseline.GetEndPoint(0);
                trf = trf.Inverse;

                var translines = new List<Line>();
                foreach (var transForm in lines)
                {
                    // Every line is mapped into the baseline frame, so the bounding box in
                    // GetVertexPoints is aligned with that baseline.
                    var tranSp = transForm.GetEndPoint(0).TransformOfPoint(trf);
                    var tranEP = transForm.GetEndPoint(1).TransformOfPoint(trf);
                    var newLine = Line.CreateBound(tranSp, tranEP);

                    translines.Add(newLine);
                }

                List<XYZ> needPoint = null;
                var length = GetVertexPoints(translines, out needPoint);
                if (minLength == int.MinValue)
                {
                    xyzList.Clear();
                    minLength = length;
                    foreach (var point in needPoint)
                    {
                        // trf.Inverse undoes the earlier inversion, which maps the local corners
                        // back to model coordinates.
                        xyzList.Add(trf.Inverse.OfPoint(point));
                    }
                }
                else
                {
                    // A later baseline replaces the stored corners only when its box is strictly
                    // smaller. On a tie the earlier baseline is kept.
                    if (minLength.CompareTo(length) > 0)
                    {
                        xyzList.Clear();
                        minLength = length;

                        foreach (var point in needPoint)
                        {
                            xyzList.Add(trf.Inverse.OfPoint(point));
                        }
                    }
                }
            }
            return xyzList;
        }

        /// <summary>
        /// xyzlist转line1  
        /// </summary>
        /// <param name="xyzList">点集合</param>
        /// <returns></returns>
        public static List<Line> GetPoints2Lines(this List<XYZ> xyzList)
        {
            // Builds a closed polygon: each point joins the next and the last joins the first, so
            // four points give four lines.
            var lines = new List<Line>();
            for (var i = 0; i < xyzList.Count; i++)
            {
                if (i == xyzList.Count - 1)
                {
                    lines.Add(Line.CreateBound(xyzList[i], xyzList[0]));
                }
                else
                {
                    lines.Add(Line.CreateBound(xyzList[i], xyzList[i + 1]));
                }
            }
            return lines;
        }

        /// <summary>
        /// 连线和线相交的点
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="profileCurves"></param>
        /// <returns></returns>
        public static XYZ GetIntersectionPoint(this Curve curve, List<Line> profileCurves)
        {
            // The reference point follows GetCurveCenter, so for an arc distances are measured
            // from its centre.
            var curveCenter = LineUtils.GetCurveCenter(curve);
            XYZ point = null;
            IntersectionResultArray resultArray = null;
            var pointList = new List<XYZ>();
            foreach (var pline in profileCurves)
            {
                // Only the first intersection with each profile line is collected; profile lines
                // that miss leave resultArray null and add nothing.
                pline.Intersect(curve, out resultArray);
                if (resultArray != null)
                {
                    var p = resultArray[0].XYZPoint;
                    pointList.Add(p);
                }
            }
            if (pointList.Any())
            {
                point = pointList.First();
                var pointDis = point.DistanceTo(curveCenter);
                // Keeps the collected point nearest the reference point. On equal distance the
                // earlier one stays, and the result is null if nothing intersected.
                for (var i = 1; i < pointList.Count; i++)
                {
                    if (pointList[i].DistanceTo(curveCenter).CompareTo(pointDis) < 0)
                    {
                        point = pointList[i];
                        pointDis = point.DistanceTo(curveCenter);
                    }
                }
            }
            return point;

        }

        /// <summary>
        /// 连线和线相交的点
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="profileCurves"></param>
        /// <returns></returns>
        public static XYZ GetIntersectionPoint(Curve curve, List<Curve> profileCurves)
        {
            var curveCenter = LineUtils.GetCurveCenter(curve);
            XYZ point = null;
            IntersectionResultArray resultArray = null;
            var pointList = new List<XYZ>();
            // Unlike the Line overload, every intersection with each profile curve is collected.
            foreach (var pline in profileCurves)
            {
                pline.Intersect(curve, out resultArray);
                if (resultArray != null)
                {
                    for (int i = 0; i < resultArray.Size; i++)
                    {
                        var p = resultArray[i].XYZPoint;
                        pointList.Add(p);
                    }
                }
            }
            if (pointList.Any())
            {
                // The first collected point is returned without any distance comparison, so the
                // result follows the order of profileCurves.
                point = pointList.First();
            }
            return point;
        }
    }
}
