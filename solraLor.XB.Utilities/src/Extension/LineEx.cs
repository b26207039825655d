/*
 * Geometry helpers for Revit lines that build new bound lines by flattening, translating,
 * extending, reversing, transforming and normalizing position and length, and that project points
 * onto a line's infinite extension. Several methods rebuild a line from its two endpoints and
 * refuse results not longer than 0.0027, returning null or the input line instead.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;


namespace solraLor.XB.Utilities.Extension
{
    public static class LineEx
    {
        /// <summary>
        /// 设置line的Z坐标
        /// </summary>
        /// <param name="line"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public static Line SetZ(this Line line, double z)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);

            XYZ p0Z = new XYZ(p0.X, p0.Y, z);
            XYZ p1Z = new XYZ(p1.X, p1.Y, z);

            // Flattening a vertical line collapses both endpoints onto one point, so the length
            // check makes SetZ return null and callers must handle it.
            return (p0Z - p1Z).GetLength() > 0.0027 ? Line.CreateBound(p0Z, p1Z) : null;
        }

        /// <summary>
        /// 获取中点
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static XYZ CenterPoint(this Line line)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);
            return (p0 + p1) / 2d;
        }

        /// <summary>
        /// 以Transform的坐标系为准，对line进行坐标转换
        /// </summary>
        /// <param name="line"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static Line SetTransform(this Line line, Transform transform)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);

            return Line.CreateBound(transform.OfPoint(p0), transform.OfPoint(p1));
        }

        /// <summary>
        /// 线延长
        /// </summary>
        /// <param name="line"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static Line Ex(this Line line, double start, double end)
        {
            // Direction is a unit vector, so start and end are lengths: (0,0,0)–(10,0,0) with
            // Ex(2, 3) becomes (-2,0,0)–(13,0,0), and negative values shorten the line.
            XYZ direction = line.Direction;

            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);

            p0 -= direction * start;
            p1 += direction * end;
            return (p0 - p1).GetLength() > 0.0027 ? Line.CreateBound(p0, p1) : line;
        }

        public static Line ChangeLineVerticalNormal(this Line line, XYZ normal)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);

            // A negative Z of Direction × normal, after Round(2), swaps the endpoints; otherwise
            // the same instance is returned.
            if (line.Direction.CrossProduct(normal).Z.Round(2) < 0)
            {
                return Line.CreateBound(p1, p0);
            }
            return line;
        }

        public static Line Transfer(this Line line)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);
            return Line.CreateBound(p1, p0);
        }

        /// <summary>
        /// Rebuilds the line at Z = 0 with the original 3D length, its direction snapped to a tenth
        /// of a degree and its offset from a parallel line through the origin rounded through the
        /// 304.8 factor.
        /// </summary>
        public static Line Reset(this Line line)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);

            double length = p0.DistanceTo(p1);

            XYZ direction = (p1 - p0).Normalize();

            XYZ pDefault = p0;
            // For a rounded direction with non-positive X that is not exactly +Y, the line is
            // rebuilt from p1 and the direction is flipped below, so results point toward positive
            // X or straight +Y.
            if (Math.Round(direction.X, 3) <= 0 && Math.Round(direction.Y, 3) != 1)
            {
                pDefault = p1;
            }
            pDefault = new XYZ(pDefault.X, pDefault.Y, 0);

            int pm = 1;
            int pm_y = 1;
            if (Math.Round(direction.X, 3) < 0)
            {
                pm = -1;
            }

            if (Math.Round(direction.Y, 3) < 0)
            {
                pm_y = -1;
            }
            // acos of |X| gives the angle from the X axis in 0–90°, rounded to 0.1° and returned
            // to its quadrant through pm and pm_y; direction (0.6, 0.8, 0) gives 53.13°, snapped
            // to 53.1°.
            double angleRotate = (Math.Round(Math.Acos(Math.Abs(direction.X)) / Math.PI * 180, 1) * Math.PI / 180);
            direction = new XYZ(Math.Cos(angleRotate) * pm, Math.Sin(angleRotate) * pm_y, 0);

            if (Math.Round(direction.X, 3) <= 0 && Math.Round(direction.Y, 3) != 1)
            {
                direction = -direction;
            }

            Line line0 = Line.CreateBound(XYZ.Zero - direction * 10000, XYZ.Zero + direction * 10000);

            // The distance is multiplied by 304.8, rounded to a whole number and divided back.
            double closedDistnace = Math.Round(line0.Distance(pDefault) * 304.8, 0) / 304.8;

            //计算射线
            XYZ directionOfRay = new XYZ(direction.Y, -direction.X, 0);
            // When this perpendicular segment through pDefault meets line0, pDefault is moved to
            // the rounded distance from the crossing, staying on its original side.
            Line lineOfRay = Line.CreateBound(pDefault - directionOfRay * (closedDistnace + 10), pDefault + directionOfRay * (closedDistnace + 10));

            IntersectionResultArray ira = null;
            line0.Intersect(lineOfRay, out ira);
            if (ira != null)
            {
                XYZ retP = ira[0].XYZPoint;
                XYZ retDir = (retP - pDefault).Normalize();
                pDefault = retP - retDir * closedDistnace;
            }

            return Line.CreateBound(pDefault, pDefault + direction * length);
        }

        public static Line Move(this Line line, XYZ direction, double distance)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);

            // direction is not normalized, so the shift is distance times its length; translation
            // keeps the length, so the input is returned only when it was already that short.
            p0 += direction * distance;
            p1 += direction * distance;
            return (p0 - p1).GetLength() > 0.0027 ? Line.CreateBound(p0, p1) : line;
        }

        /// <summary>
        /// 以起点为基准，长度四舍五入到指定位数
        /// </summary>
        /// <param name="line"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Line Round(this Line line, int i)
        {
            XYZ p0 = line.GetEndPoint(0);
            XYZ direction = line.Direction;
            double value = line.Length.Feet2Mm(2).Round(i);
            return Line.CreateBound(p0, p0 + direction * value.Mm2Feet());
        }

        /// <summary>
        /// 获取某点到直线上的投影点
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static XYZ GetProjectPoint(this Line line, XYZ point)
        {
            XYZ direction = line.Direction;
            XYZ orgin = line.GetEndPoint(0);

            //向量V在基向量（单位向量）A上的投影向量为：v=V·A
            double length = (point - orgin).DotProduct(direction);

            // The result is not clamped to the endpoints: line (0,0,0)–(10,0,0) and point (12,3,0)
            // give (12,0,0), and GetClosedDistance then gives 3.
            return orgin + direction.Multiply(length);
        }

        /// <summary>
        /// 获取某个点到一条直线的最近距离
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static double GetClosedDistance(this Line line, XYZ point)
        {
            XYZ projectPoint = GetProjectPoint(line, point);
            return point.DistanceTo(projectPoint);
        }
    }
}
