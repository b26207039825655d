/*
 * Collects faces from element solids, picks planar faces by normal direction (largest area first),
 * extracts their edge curves and measures the length and width of a face outline. Both
 * FaceOutLineSize overloads first try to treat the outline as a rectangle and take its side
 * lengths. If that check does not set a result, they measure the point extents in a local frame
 * aligned with the longest edge. Int32.MaxValue acts as the "not yet measured" marker that selects
 * this fallback, and IsRectangle backs the rectangle test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Comparers;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.Utilities
{
    public static class GeometryUtils
    {
        /// <summary>
        /// Gathers every face of type T from each solid, in solid order; faces of any other Face
        /// subtype are dropped by OfType.
        /// </summary>
        public static List<T> GetFaces<T>(List<Solid> solids) where T : Face
        {
            var planarFaces = new List<T>();
            foreach (var solid in solids)
            {
                foreach (T face in solid.Faces.OfType<T>())
                {
                    if (face != null)
                    {
                        planarFaces.Add(face);
                    }
                }
            }

            return planarFaces;
        }

        /// <summary>
        /// 获取构件几何中的面
        /// </summary>
        public static List<T> GetFaces<T>(this Element element) where T : Face
        {
            // Geometry is read with default Options, and only top-level Solid objects are taken,
            // so solids nested inside a GeometryInstance are not searched.
            return GetFaces<T>(element.get_Geometry(new Options()).OfType<Solid>().ToList());
        }

        /// <summary>
        /// 获取指定方向的面
        /// </summary>
        public static PlanarFace GetFace(this List<PlanarFace> planarFaces, XYZ direction)
        {
            PlanarFace bottomFace = null;

            // Sorting by area descending means the largest face wins when several share the
            // direction; null is returned when none matches, and FaceNormal is unit length so
            // direction must be too.
            foreach (var planarFace in planarFaces.OrderByDescending(a => a.Area).ToList())
            {
                if (planarFace.FaceNormal.IsAlmostEqualTo(direction))
                {
                    bottomFace = planarFace;
                    break;
                }
            }

            return bottomFace;
        }

        /// <summary>
        /// 获取指定方向的平面
        /// </summary>
        public static List<PlanarFace> GetFaces(List<PlanarFace> planarFaces, XYZ direction)
        {
            var pfs = new List<PlanarFace>();

            // Unlike GetFace, every matching face is kept, ordered largest area first; an empty
            // list means no face matched.
            foreach (var planarFace in planarFaces.OrderByDescending(a => a.Area).ToList())
            {
                if (planarFace.FaceNormal.IsAlmostEqualTo(direction))
                {
                    pfs.Add(planarFace);
                }
            }

            return pfs;
        }

        /// <summary>
        /// 获取面的边线
        /// </summary>
        public static List<Curve> GetFaceEdges(this PlanarFace planarFace)
        {
            var edgeCursers = new List<Curve>();
            // EdgeLoops holds the outer boundary and any inner loops, so curves from all loops end
            // up in one list with no loop separation.
            foreach (var edgeentPtCollecton in planarFace.EdgeLoops)
            {
                foreach (Edge edge in (EdgeArray) edgeentPtCollecton)
                {
                    edgeCursers.Add(edge.AsCurve());
                }
            }

            return edgeCursers;
        }

        /// <summary>
        /// 获取平面的线集合
        /// </summary>
        public static List<Curve> GetFaceEdges(this List<PlanarFace> planarFaces, XYZ direction)
        {
            var edgeCurves = new List<Curve>();

            // Only the largest face with the given normal contributes edges; the break stops after
            // it, and no match gives an empty list.
            foreach (var planarFace in planarFaces.OrderByDescending(a => a.Area).ToList())
            {
                if (planarFace.FaceNormal.IsAlmostEqualTo(direction))
                {
                    foreach (var edgeentPtCollecton in planarFace.EdgeLoops)
                    {
                        foreach (Edge edge in (EdgeArray) edgeentPtCollecton)
                        {
                            edgeCurves.Add(edge.AsCurve());
                        }
                    }

                    break;
                }
            }

            return edgeCurves;
        }

        /// <summary>
        /// 获取面轮廓的长宽
        /// </summary>
        public static List<double> FaceOutLineSize(Document doc, List<Line> curves)
        {
            var view3d = new FilteredElementCollector(doc)
                .OfClass(typeof(View)).FirstOrDefault(m => m.Name == "{三维}");

            // Int32.MaxValue means unmeasured; if the rectangle branch leaves either value there,
            // the extent fallback below runs.
            double length = Int32.MaxValue;
            double width = Int32.MaxValue;

            if (curves.Any(x => x != null))
            {
                // Lines are joined with the given tolerance; the joined lines' endpoints are then
                // deduplicated within 0.0001 so a shared corner counts once.
                var unionCurve =
                    LineUtils.JoinLines(curves.Cast<Line>().ToList(), 0.016404199475065617);

                var lineEndpoints = unionCurve.SelectMany(x => new List<XYZ> {x.GetEndPoint(0), x.GetEndPoint(1)})
                    .Distinct(new XyzComparer(.0001)).ToList();
                // Exactly four distinct corners equidistant from their centre count as a
                // rectangle; e.g. corners (0,0),(4,0),(4,2),(0,2) give joined sides 4,2,4,2.
                if (lineEndpoints?.Count == 4 && IsRectangle(lineEndpoints[0], lineEndpoints[1], lineEndpoints[2], lineEndpoints[3]))
                {
                    // Longest joined side is the length and shortest the width, so the 4 x 2
                    // example yields length 4, width 2.
                    length = unionCurve.Select(x => x.Length).OrderByDescending(x => x).First();
                    width = unionCurve.Select(x => x.Length).OrderBy(x => x).First();
                }


            }
            

            // Fallback for non-rectangular or unjoined outlines; an empty curve list makes the
            // First call below throw InvalidOperationException.
            if (length == Int32.MaxValue || width == Int32.MaxValue)
            {
                double xmin = Int32.MaxValue;
                double xmax = Int32.MinValue;
                double ymin = Int32.MaxValue;
                double ymax = Int32.MinValue;
                
                // The longest line sets the local X axis; BasisY is the unit vector from the
                // centre point toward its projection on that line.
                var unionCurve = curves.OrderByDescending(m => m.Length).First();
                var transform = Transform.Identity;
                var allPoint = LineUtils.GetLinePoints(curves);
                // The centre is the plain average of all line points, so repeated shared endpoints
                // weigh it.
                var center = allPoint.Aggregate((a, b) => a + b) / allPoint.Count;

                transform.BasisX = unionCurve.Direction;
                transform.BasisY = (unionCurve.Project(center).XYZPoint - center).Normalize();
                transform.BasisZ = XYZ.BasisZ;
                transform.Origin = unionCurve.GetEndPoint(0);

                // The inverse maps model points into the frame whose origin is the longest line's
                // start, so transformed X runs along that line and Y across it.
                transform = transform.Inverse;

                foreach (var line in curves)
                {
                    var stPoint = line.GetEndPoint(0).TransformOfPoint(transform);
                    var edPoint = line.GetEndPoint(1).TransformOfPoint(transform);
                    var joinPoints = new List<XYZ>();

                    joinPoints.Add(stPoint);
                    joinPoints.Add(edPoint);

                    foreach (var joinPoint in joinPoints)
                    {
                        // Comparisons use 6-decimal rounding, so a value equal to the current
                        // extreme at that precision leaves it unchanged.
                        xmin = xmin.Round(6) < joinPoint.X.Round(6) ? xmin : joinPoint.X;
                        xmax = xmax.Round(6) > joinPoint.X.Round(6) ? xmax : joinPoint.X;
                        ymin = ymin.Round(6) < joinPoint.Y.Round(6) ? ymin : joinPoint.Y;
                        ymax = ymax.Round(6) > joinPoint.Y.Round(6) ? ymax : joinPoint.Y;
                    }
                }

                // The larger span becomes the length and the smaller the width; spans 5 and 3 give
                // 5 and 3, and equal spans give both values from the Y span.
                length = Math.Abs(xmax - xmin).Round(6) > Math.Abs(ymax - ymin).Round(6)
                    ? Math.Abs(xmax - xmin)
                    : Math.Abs(ymax - ymin);
                width = Math.Abs(xmax - xmin).Round(6) < Math.Abs(ymax - ymin).Round(6)
                    ? Math.Abs(xmax - xmin)
                    : Math.Abs(ymax - ymin);
            }

            return new List<double>() {length, width};
        }

        /// <summary>
        /// 获取面轮廓的长宽
        /// </summary>
        public static List<double> FaceOutLineSize(Document doc, Face pickface)
        {
            // Edges of all curve loops of the face are flattened into one list, holes included.
            var edgeCurvers = pickface.GetEdgesAsCurveLoops().SelectMany(m => m.ToList()).ToList();

            var view3d = new FilteredElementCollector(doc)
                .OfClass(typeof(View)).FirstOrDefault(m => m.Name == "{三维}");

            double length = Int32.MaxValue;
            double width = Int32.MaxValue;

            // The rectangle branch needs every edge to be a Line; any arc or spline sends the face
            // straight to the extent fallback.
            if (edgeCurvers.Any() && edgeCurvers.All(x => x is Line))
            {
                var unionCurve =
                    LineUtils.JoinLines(edgeCurvers.Cast<Line>().ToList(), 0.016404199475065617);

                var lineEndpoints = unionCurve.SelectMany(x => new List<XYZ> { x.GetEndPoint(0), x.GetEndPoint(1) })
                    .Distinct(new XyzComparer(.0001)).ToList();
                if (lineEndpoints?.Count == 4 && IsRectangle(lineEndpoints[0], lineEndpoints[1], lineEndpoints[2], lineEndpoints[3]))
                {
                    length = unionCurve.Select(x => x.Length).OrderByDescending(x => x).First();
                    width = unionCurve.Select(x => x.Length).OrderBy(x => x).First();
                }


            }


            if (length == Int32.MaxValue || width == Int32.MaxValue)
            {
                double xmin = Int32.MaxValue;
                double xmax = Int32.MinValue;
                double ymin = Int32.MaxValue;
                double ymax = Int32.MinValue;

                var longestCurve = edgeCurvers.OrderByDescending(m => m.Length).First();
                // A non-line longest edge is replaced by the straight chord between its endpoints
                // to supply the axis direction.
                var unionCurve = longestCurve as Line ??
                                 Line.CreateBound(longestCurve.GetEndPoint(0), longestCurve.GetEndPoint(1));
                var transform = Transform.Identity;
                // The centre is the face point at the middle of its UV bounding box, which need
                // not be the area centroid.
                var center = pickface.Evaluate((pickface.GetBoundingBox().Min + pickface.GetBoundingBox().Max) / 2);

                transform.BasisX = unionCurve.Direction;
                transform.BasisY = (unionCurve.Project(center).XYZPoint - center).Normalize();
                // BasisZ is the face normal sampled at UV (0,0), so X and Y span the face plane.
                transform.BasisZ = pickface.ComputeNormal(new UV(0, 0));
                transform.Origin = unionCurve.GetEndPoint(0);

                transform = transform.Inverse;

                // Only edge endpoints are measured, so a curved edge bulging past its endpoints
                // does not widen the extents.
                foreach (var line in edgeCurvers)
                {
                    var stPoint = line.GetEndPoint(0).TransformOfPoint(transform);
                    var edPoint = line.GetEndPoint(1).TransformOfPoint(transform);
                    var joinPoints = new List<XYZ>();

                    joinPoints.Add(stPoint);
                    joinPoints.Add(edPoint);

                    foreach (var joinPoint in joinPoints)
                    {
                        xmin = xmin.Round(6) < joinPoint.X.Round(6) ? xmin : joinPoint.X;
                        xmax = xmax.Round(6) > joinPoint.X.Round(6) ? xmax : joinPoint.X;
                        ymin = ymin.Round(6) < joinPoint.Y.Round(6) ? ymin : joinPoint.Y;
                        ymax = ymax.Round(6) > joinPoint.Y.Round(6) ? ymax : joinPoint.Y;
                    }
                }

                length = Math.Abs(xmax - xmin).Round(6) > Math.Abs(ymax - ymin).Round(6)
                    ? Math.Abs(xmax - xmin)
                    : Math.Abs(ymax - ymin);
                width = Math.Abs(xmax - xmin).Round(6) < Math.Abs(ymax - ymin).Round(6)
                    ? Math.Abs(xmax - xmin)
                    : Math.Abs(ymax - ymin);
            }

            return new List<double>() { length, width };
        }

        /// <summary>
        /// 判断四个点是否构成矩形：
        /// 对角线长度相等且中心点重合，即四个点到中心点的距离相等；
        /// </summary>
        public static bool IsRectangle(XYZ point1, XYZ point2, XYZ point3, XYZ point4)
        {
            // All four points must lie at the same distance from their average, compared after
            // rounding to 4 decimals; e.g. (0,0),(4,0),(4,2),(0,2) have centre (2,1) and distances
            // 2.2361 each, so true. Point order does not matter.
            var center = (point1 + point2 + point3 + point4) / 4;
            var line1 = Math.Round(center.DistanceTo(point1), 4);
            var line2 = Math.Round(center.DistanceTo(point2), 4);
            var line3 = Math.Round(center.DistanceTo(point3), 4);
            var line4 = Math.Round(center.DistanceTo(point4), 4);
            if (line1 == line2 && line2 == line3 && line3 == line4)
                return true;

            return false;
        }
    }
}
