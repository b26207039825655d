/*
 * Vector and point helpers on Revit XYZ: comparing directions by angle, copying a point with one
 * coordinate replaced, rotating about an arbitrary axis, and expressing points in a view's frame
 * built from its origin and its right, up and view directions.
 */
using System;
using Autodesk.Revit.DB;


namespace solraLor.XB.Utilities.Extension
{
    public static class XYZEx
    {
        /// <summary>
        /// 判断两个向量是否同向
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public static bool IsParallel(this XYZ vector1, XYZ vector2, bool? v = null, double tolerance = 0.1)
        {
            // AngleTo lies between 0 and π; after ToAngle, v null accepts an angle within
            // tolerance of either 0 or 180, true only near 0 (same direction) and false only near
            // 180 (opposite).
            var angle = vector1.AngleTo(vector2).ToAngle();
            if (v == null)
            {
                return angle >= 180 - tolerance || angle <= tolerance;
            }
            else if (v == true)
            {
                return angle <= tolerance;
            }

            return angle >= 180 - tolerance;
        }

        /// <summary>
        /// 设置XYX x坐标
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XYZ SetX(this XYZ xyz, double value)
        {
            // XYZ values are immutable, so each setter returns a new point.
            return new XYZ(value, xyz.Y, xyz.Z);
        }

        /// <summary>
        /// 设置XYX y坐标
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XYZ SetY(this XYZ xyz, double value)
        {
            return new XYZ(xyz.X, value, xyz.Z);
        }

        /// <summary>
        /// 设置XYX z坐标
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static XYZ SetZ(this XYZ xyz, double value)
        {
            return new XYZ(xyz.X, xyz.Y, value);
        }

        public static XYZ TransformOfPoint(this XYZ point, Transform transform)
        {
            return transform.OfPoint(point);
        }

        public static XYZ Rotate(this XYZ OA, XYZ OB, XYZ axis, double angle)
        {
            //旋转公式：
            //// -> - -> - -> - -> ->
            //// OC = OB + a*(OA-OB)*cos() + axis'*(OA-OB)*sin() + axis*(axis.DotProduct(OA - OB))*(1-cos())
            ////
            axis = axis.Normalize();

            var pa = OA - OB;

            var result = (pa) * Math.Cos(angle) + (axis.CrossProduct(pa)) * Math.Sin(angle) + (axis) * (axis.DotProduct(pa)) * (1 - Math.Cos(angle)) + OB;

            return result;
        }

        /// <summary>
        /// 获取当前视图到点的距离
        /// </summary>
        /// <param name="p"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static double DistanceToView(this XYZ p, View view)
        {
            Transform transform = Transform.Identity;
            transform.Origin = view.Origin;
            transform.BasisX = view.RightDirection;
            transform.BasisY = view.UpDirection;
            transform.BasisZ = view.ViewDirection;
            // The inverse maps world points into the view frame, where Z is the signed offset
            // along ViewDirection: origin (0,0,0), ViewDirection (0,0,1) and point (5,5,3) give 3.
            var p2 = transform.Inverse.OfPoint(p);
            return p2.Z;
        }

        /// <summary>
        /// 获取当前视图点的UV坐标
        /// </summary>
        /// <param name="p"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static UV GetUV(this XYZ p, View view)
        {
            Transform curTf = Transform.Identity;
            curTf.Origin = view.Origin;
            curTf.BasisX = view.RightDirection;
            curTf.BasisY = view.UpDirection;
            curTf.BasisZ = view.ViewDirection;
            // Same frame as DistanceToView; u and v are offsets from the view origin along
            // RightDirection and UpDirection.
            double u = curTf.Inverse.OfPoint(p).X;
            double v = curTf.Inverse.OfPoint(p).Y;
            return new UV(u, v);
        }
    }
}
