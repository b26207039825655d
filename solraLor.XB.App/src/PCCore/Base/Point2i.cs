/*
 * A mutable integer 2D point in millimetres, with a straight-line distance helper.
 */
using System;

namespace PC.Core.Base
{
    /// <summary>
    /// 整数二维点(mm)
    /// </summary>
    public class Point2i
    {
        public int X { get; set; }

        public int Y { get; set; }

        public Point2i()
        {
        }

        public Point2i(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// 到另一点的距离
        /// </summary>
        public double GetDisTo(Point2i other)
        {
            // Differences are taken as doubles so squaring large coordinates cannot overflow int.
            // For example, (0,0) to (3,4) is 5.
            double dx = other.X - X;
            double dy = other.Y - Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
