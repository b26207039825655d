/*
 * Rotates a point about a center by a radian angle using the standard rotation formula, with the
 * angle negated when clockwise is true.
 */
using System;
using System.Windows;

namespace solraLor.XB.App.PCB
{
    /// <summary>
    /// 界面图形的绘制工具
    /// </summary>
    public static partial class GeometryShapeUtils
    {
        /// <summary>
        /// 点绕中心旋转angle（弧度）；clockwise为真时顺时针（X向右、Y向上）
        /// </summary>
        public static Point RotatePoint(Point point, Point center, double angle, bool clockwise)
        {
            double a = clockwise ? -angle : angle;
            Vector v = point - center;
            // For example, (1,0) rotated about (0,0) by π/2 gives (0,1), or (0,-1) when clockwise
            // is true.
            return new Point(center.X + v.X * Math.Cos(a) - v.Y * Math.Sin(a), center.Y + v.X * Math.Sin(a) + v.Y * Math.Cos(a));
        }
    }
}
