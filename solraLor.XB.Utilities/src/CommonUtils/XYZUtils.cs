/*
 * Static helpers for Revit XYZ points and vectors, mostly working in the XY plane.
 * ClockwiseSortPoints finds a centroid and bubble-sorts the points through PointCmp. DeWeighting
 * drops near-duplicates through Comparison. The sorts and DeWeighting change the caller's list in
 * place, the other methods return new values, and the class keeps no state between calls.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.Utilities.CommonUtils
{
    public class XYZUtils
    {
        /// <summary>
        /// Reorders in place by angle around the XY centroid, ignoring Z: (1,1), (-1,-1), (1,-1),
        /// (-1,1) end as (-1,1), (-1,-1), (1,-1), (1,1).
        /// </summary>
        public static void ClockwiseSortPoints(List<XYZ> points)
        {
            XYZ ptCenter = new XYZ();

            double dCenterX = 0.0;
            double dCenterY = 0.0;
            for (int i = 0; i < points.Count; i++)
            {
                dCenterX += points[i].X;
                dCenterY += points[i].Y;
            }
            // The centre is the mean of the coordinates: sums of 7.9 and 3 points give 2.63.
            // An empty list gives NaN here and leaves nothing to sort.
            double x = dCenterX / points.Count;
            double y = dCenterY / points.Count;
            ptCenter = new XYZ(x, y, 0.0);

            // Each pass swaps neighbours when PointCmp returns true, so work grows with the square
            // of the count.
            for (int i = 0; i < points.Count - 1; i++)//用冒泡法排序
            {
                for (int j = 0; j < points.Count - i - 1; j++)
                {
                    if (PointCmp(points[j], points[j + 1], ptCenter))
                    {
                        XYZ tmp = points[j];
                        points[j] = points[j + 1];
                        points[j + 1] = tmp;
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when a must sort after b around center; on the centre's vertical line the
        /// lower Y comes first.
        /// </summary>
        private static bool PointCmp(XYZ a, XYZ b, XYZ center)
        {
            // Points with non-negative X relative to the centre always sort after points with
            // negative X relative to the centre.
            if (a.X - center.X >= 0 && b.X - center.X < 0)
                return true;
            if (a.X - center.X < 0 && b.X - center.X >= 0)
                return false;
            if (a.X - center.X == 0 && b.X - center.X == 0)
                return a.Y > b.Y;
            // The cross product decides the order; only an exact zero falls through to the
            // distance tie-break.
            double det = (a.X - center.X) * (b.Y - center.Y) - (b.X - center.X) * (a.Y - center.Y);
            if (det < 0)
                return true;
            if (det > 0)
                return false;
            // Same direction from the centre: the nearer point comes first.
            double d1 = (a.X - center.X) * (a.X - center.X) + (a.Y - center.Y) * (a.Y - center.Y);
            double d2 = (b.X - center.X) * (b.X - center.X) + (b.Y - center.Y) * (b.Y - center.Y);
            return d1 > d2;
        }

        /// <summary>
        /// Turn sign of p1→p2→p3 in XY: (0,0), (1,0), (1,1) gives cross product 1 and result 1, a
        /// negative product gives -1, and a magnitude under 0.000001 gives 0.
        /// </summary>
        public static int ClockwiseOf3Points(XYZ p1, XYZ p2, XYZ p3)
        {
            int result = 1;
            double derta = (p2.X - p1.X) * (p3.Y - p2.Y) - (p2.Y - p1.Y) * (p3.X - p2.X);
            if (Math.Abs(derta) < 0.000001)
            {
                result = 0;
            }
            else if (derta < 0)
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// True only when the sum or difference rounds to zero length, meaning equal or exactly
        /// opposite vectors: (1,0,0) and (2,0,0) give lengths 3 and 1 and fail.
        /// </summary>
        public static bool CheckDirection(XYZ vector1, XYZ vector2, int precision)
        {
            XYZ newVector1 = vector1 + vector2;
            XYZ newVector2 = vector1 - vector2;

            double distance1 = Math.Round(newVector1.DistanceTo(new XYZ()), precision);
            double distance2 = Math.Round(newVector2.DistanceTo(new XYZ()), precision);

            if (distance1 == 0 || distance2 == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Sorts in place by X, then Y, each rounded to two places, so 1.004 and 1.001 tie on X and
        /// Y decides. Z is ignored, and List.Sort may reorder tied points.
        /// </summary>
        public static void XYZSort(List<XYZ> xyzList)
        {
            xyzList.Sort(delegate (XYZ points, XYZ pointe)
            {
                if (Math.Round(points.X, 2) > Math.Round(pointe.X, 2)) return 1;
                else if (Math.Round(points.X, 2) < Math.Round(pointe.X, 2)) return -1;
                else
                {
                    if (Math.Round(points.Y, 2) > Math.Round(pointe.Y, 2)) return 1;
                    else if (Math.Round(points.Y, 2) < Math.Round(pointe.Y, 2)) return -1;
                    else return 0;
                }

            });
        }

        /// <summary>
        /// Same ordering as XYZSort, with rounded Z as a last key.
        /// </summary>
        public static void XYZSortHaveZ(List<XYZ> xyzList)
        {
            xyzList.Sort(delegate (XYZ points, XYZ pointe)
            {
                if (Math.Round(points.X, 2) > Math.Round(pointe.X, 2)) return 1;
                else if (Math.Round(points.X, 2) < Math.Round(pointe.X, 2)) return -1;
                else
                {
                    if (Math.Round(points.Y, 2) > Math.Round(pointe.Y, 2)) return 1;
                    else if (Math.Round(points.Y, 2) < Math.Round(pointe.Y, 2)) return -1;
                    else
                    {
                        if (Math.Round(points.Z, 2) > Math.Round(pointe.Z, 2)) return 1;
                        else if (Math.Round(points.Z, 2) < Math.Round(pointe.Z, 2)) return -1;
                        else return 0;
                    }
                }

            });
        }

        /// <summary>
        /// Turns the vector about Z by rotation radians: (1,0,0) turned by π/2 becomes about
        /// (0,-1,0), so positive angles turn from +X towards -Y.
        /// </summary>
        public static XYZ RotationDirection(XYZ direction, double rotation)
        {
            double X = direction.X;
            double Y = direction.Y;
            double Z = direction.Z;

            double tempX = X * Math.Cos(rotation) + Y * Math.Sin(rotation);
            double tempY = -X * Math.Sin(rotation) + Y * Math.Cos(rotation);
            double tempZ = Z;
            return new XYZ(tempX, tempY, tempZ);
        }

        public static bool IsSame(XYZ xyz1, XYZ xyz2, bool is3d)
        {
            double x1 = xyz1.X;
            double y1 = xyz1.Y;
            double x2 = xyz2.X;
            double y2 = xyz2.Y;

            if (is3d)
            {
                double z1 = xyz1.Z;
                double z2 = xyz2.Z;
                return x1.Round(2) == x2.Round(2) && y1.Round(2) == y2.Round(2) && z1.Round(2) == z2.Round(2);
            }

            return x1.Round(2) == x2.Round(2) && y1.Round(2) == y2.Round(2);
        }

        /// <summary>
        /// Rounds to v places, so 1.0049 and 1.0051 at two places compare unequal despite being
        /// close.
        /// </summary>
        public static bool Comparison(XYZ xyz1, XYZ xyz2, int v, bool is3d)
        {
            double x1 = xyz1.X;
            double y1 = xyz1.Y;
            double x2 = xyz2.X;
            double y2 = xyz2.Y;

            if (is3d)
            {
                double z1 = xyz1.Z;
                double z2 = xyz2.Z;
                return Math.Round(x1, v) == Math.Round(x2, v) && Math.Round(y1, v) == Math.Round(y2, v) && Math.Round(z1, v) == Math.Round(z2, v);
            }

            return Math.Round(x1, v) == Math.Round(x2, v) && Math.Round(y1, v) == Math.Round(y2, v);
        }

        /// <summary>
        /// Slope dy/dx: (0,0) to (2,1) gives 0.5. When X differs by 0.01 or less, 100000000 is
        /// returned instead.
        /// </summary>
        public static double GetSlope(XYZ p1, XYZ p2)
        {
            double slope = 100000000;

            if (Math.Abs(p1.X - p2.X) > 0.01)
            {
                slope = (p2.Y - p1.Y) / (p2.X - p1.X);
            }

            return slope;
        }

        public static bool IsAbove(Line line, XYZ point)
        {
            var result = false;

            var distance = line.Distance(point);

            // Horizontal perpendicular to line; for a vertical line it is zero, which the length
            // check turns into false.
            var vector = line.Direction.CrossProduct(XYZ.BasisZ);

            if ((point - vector * (distance + 10) - (point + vector * (distance + 10))).GetLength() < 0.0027)
            {
                return false;
            }

            // For line (0,0,0)–(10,0,0) and point (5,3,0), this runs from (5,16,0) to (5,-10,0)
            // and meets line at (5,0,0).
            var newLine = Line.CreateBound(point - vector * (distance + 10), point + vector * (distance + 10));

            IntersectionResultArray intersectionResultArray = null;

            line.Intersect(newLine, out intersectionResultArray);

            if (intersectionResultArray != null)
            {
                var intersectionPoint = intersectionResultArray[0].XYZPoint;

                // In that example the vector is (0,1,0), giving true; point (5,-3,0) gives
                // (0,-1,0) and false.
                var newVector = (point - intersectionPoint).Normalize();
                if ((Math.Round(newVector.Y, 3) >= 0) && (Math.Round(newVector.X, 3) != 1))
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Unsigned angle at cen in degrees from 0 to 180, XY only: arms to (1,0) and (0,1) give
        /// 90. The clamp keeps rounding inside the range Acos accepts.
        /// </summary>
        public static double AngleOf3Points(XYZ cen, XYZ first, XYZ second)
        {
            double x = first.X - cen.X;
            double y = first.Y - cen.Y;
            double x1 = second.X - cen.X;
            double y1 = second.Y - cen.Y;

            double dAngelCos = x * x1 + y * y1;
            double dAxSinCos = Math.Sqrt(x * x + y * y);
            double dBxSinCos = Math.Sqrt(x1 * x1 + y1 * y1);
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, dAngelCos / (dAxSinCos * dBxSinCos)))) * 180 / Math.PI;
        }

        /// <summary>
        /// Mutates and returns the same list, keeping the first of each group of points equal in X
        /// and Y at four places.
        /// </summary>
        public static List<XYZ> DeWeighting(List<XYZ> xyzs)
        {
            for (int i = 0; i < xyzs.Count; i++)
            {
                for (int j = 0; j < xyzs.Count; j++)
                {
                    if (i != j)
                    {
                        if (Comparison(xyzs[i], xyzs[j], 4, false))
                        {
                            xyzs.RemoveAt(j);
                            // Step back so the element shifted into slot j is also checked.
                            j--;
                            continue;
                        }
                    }
                }
            }
            return xyzs;
        }

        /// <summary>
        /// Crossing test in XY, with the last point joined to the first. Each edge spanning the
        /// check point's Y and crossing to its right flips the flag: for square (0,0), (2,0),
        /// (2,2), (0,2) and point (1,1), only the edge at x=2 flips, giving true.
        /// </summary>
        public static bool IsInPolygon(XYZ checkPoint, List<XYZ> polygonPoints)
        {
            bool inside = false;
            int pointCount = polygonPoints.Count;
            XYZ p1, p2;
            for (int i = 0, j = pointCount - 1; i < pointCount; j = i, i++)
            {
                p1 = polygonPoints[i];
                p2 = polygonPoints[j];
                if (checkPoint.Y < p2.Y)
                {
                    if (p1.Y <= checkPoint.Y && (checkPoint.Y - p1.Y) * (p2.X - p1.X) > (checkPoint.X - p1.X) * (p2.Y - p1.Y))
                    {
                        inside = !inside;
                    }
                }
                else if (checkPoint.Y < p1.Y && (checkPoint.Y - p1.Y) * (p2.X - p1.X) < (checkPoint.X - p1.X) * (p2.Y - p1.Y))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Direction from a to b in degrees, counter-clockwise from +X in [0, 360): b (-1,1) from
        /// the origin gives Atan -45, plus 180 for 135. Equal points return 0.
        /// </summary>
        public static double GetAngle(XYZ a, XYZ b)
        {
            double Angle = 0;
            if (a.X == b.X)
            {
                if (a.Y > b.Y) Angle = 270;
                else Angle = 90;
            }

            if (a.Y == b.Y)
            {
                if (a.X > b.X) Angle = 180;
                else Angle = 0;
            }

            if (a.X != b.X && a.Y != b.Y)
            {
                double i = Math.Atan((b.Y - a.Y) / (b.X - a.X)) * 180 / Math.PI;
                if (b.X > a.X && b.Y > a.Y) Angle = i;
                if (b.X < a.X) Angle = i + 180;
                if (b.X > a.X && b.Y < a.Y) Angle = i + 360;
            }
            return Angle;
        }
    }
}
