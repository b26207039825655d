/*
 * Converts Revit and DB coordinates into WW.Math points for DXF output, and measures angles from
 * them. It also turns Clipper integer points into doubles, intersects a ray with a closed outline,
 * and finds the underline under a title text. All conversions from XYZ go through Feet2Mm(2) on
 * each axis.
 */
using Autodesk.Revit.DB;
using ClipperLib;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;

namespace solraLor.XB.App.Drawing
{
    public static class DxfExtensions
    {
        /// <summary>
        /// 转换成DxfData坐标（单位转换为毫米）
        /// </summary>
        public static Point3D GetPoint3D(this Autodesk.Revit.DB.XYZ xyz)
        {
            Point3D p = new Point3D(xyz.X.Feet2Mm(2), xyz.Y.Feet2Mm(2), xyz.Z.Feet2Mm(2));
            return p;
        }

        /// <summary>
        /// 转换成DxfData坐标（单位转换为毫米）
        /// </summary>
        public static Point3D GetPoint3D(this DbXYZ xyz)
        {
            Point3D p = new Point3D(xyz.X.Feet2Mm(2), xyz.Y.Feet2Mm(2), xyz.Z.Feet2Mm(2));
            return p;
        }

        /// <summary>
        /// 获取当前XYZ的角度（Revit）
        /// </summary>
        public static double GetRotation(this Autodesk.Revit.DB.XYZ xyz)
        {
            Point3D p1 = xyz.GetPoint3D();
            // The angle is measured in 3D against the X axis, so any Z component of the vector
            // changes the result.
            return Vector3D.GetAngle(new Vector3D(p1.X, p1.Y, p1.Z), Vector3D.XAxis);
        }

        /// <summary>
        /// 转换成DxfData.Point2D类型
        /// </summary>
        public static Point2D GetPoint2D(this IntPoint intPoint)
        {
            // The Clipper integers are only converted to double, not rescaled, so any scaling used
            // before clipping must be undone by the caller.
            Point2D p1 = new Point2D(intPoint.X, intPoint.Y);
            return p1;
        }

        /// <summary>
        /// 获取线与封闭线段线框的交点
        /// </summary>
        public static List<Point2D> GetIntersection(this List<Point2D> points, WW.Math.Geometry.Ray2D ray2D)
        {
            List<Point2D> result = new List<Point2D>();

            for (int i = 0; i < points.Count; i++)
            {
                Point2D pt1 = points[i];
                // The last vertex pairs with the first, so the closing edge of the outline is also
                // tested.
                Point2D pt2 = (i == points.Count - 1) ? points[0] : points[i + 1];

                WW.Math.Geometry.Segment2D seg2D = new WW.Math.Geometry.Segment2D(pt1, pt2);

                if (WW.Math.Geometry.Ray2D.GetIntersection(ray2D, seg2D).HasValue)
                {
                    result.Add(WW.Math.Geometry.Ray2D.GetIntersection(ray2D, seg2D).Value);
                }
            }
            // Sorting by X and then Y puts the hits in a stable left-to-right order. No duplicates
            // are removed, and an empty outline gives an empty list.
            result = result.OrderBy(x => x.X).ThenBy(x => x.Y).ToList();
            return result;
        }

        /// <summary>
        /// 获取title文字下划线的坐标
        /// </summary>
        public static List<Point2D> GetUnderline(this DxfText dxfTitle)
        {
            // Reads AlignmentPoint2.Value, so the text must have its second alignment point set,
            // as Addtext does. For example, centre (100,200) with box 40×10 gives a line from
            // (65,165) to (135,165): 15 past each side and 30 below the box.
            List<Point2D> pts = new List<Point2D> 
            {
                new Point2D(dxfTitle.AlignmentPoint2.Value.X - dxfTitle.BoxWidth/2 - 15,dxfTitle.AlignmentPoint2.Value.Y - dxfTitle.BoxHeight/2 - 30),
                new Point2D(dxfTitle.AlignmentPoint2.Value.X + dxfTitle.BoxWidth/2 + 15,dxfTitle.AlignmentPoint2.Value.Y - dxfTitle.BoxHeight/2 - 30)
            };
            return pts;
        }
    }
}
