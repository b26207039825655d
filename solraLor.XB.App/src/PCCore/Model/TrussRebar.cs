/*
 * A lattice truss bar between two integer points, with helpers for its midpoint and a rounded
 * perpendicular direction.
 */
using System;
using PC.Core.Base;

namespace PC.Core.Model
{
    /// <summary>
    /// 桁架筋
    /// </summary>
    public class TrussRebar
    {
        public Point2i Start { get; set; }

        public Point2i End { get; set; }

        /// <summary>
        /// 桁架总宽
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 桁架总高
        /// </summary>
        public int Heigh { get; set; }

        /// <summary>
        /// 上弦筋直径
        /// </summary>
        public int TopDiameter { get; set; }

        /// <summary>
        /// 是否放在上层底筋上(施工方便的方向)
        /// </summary>
        public bool IsConvinentToBuild { get; set; }

        /// <summary>
        /// 中点
        /// </summary>
        public Point2i GetCenter()
        {
            // Integer division truncates toward zero, so (0,0) to (3,5) gives (1,2).
            return new Point2i((Start.X + End.X) / 2, (Start.Y + End.Y) / 2);
        }

        /// <summary>
        /// 垂直于桁架方向的单位向量(取整)
        /// </summary>
        public Point2i GetVerticalNormal()
        {
            double dx = End.X - Start.X;
            double dy = End.Y - Start.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            // Turns the direction 90° counter-clockwise and rounds each part, so only axis-aligned
            // trusses give a unit vector. For example, (0,0) to (100,0) gives (0,1), but a 45°
            // truss gives (-1,1).
            return new Point2i((int)Math.Round(-dy / length), (int)Math.Round(dx / length));
        }
    }
}
