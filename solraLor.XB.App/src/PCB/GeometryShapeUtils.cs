/*
 * Adds rebar shapes to a GeometryGroup. Each bar is drawn as a straight rectangle, and a closed
 * four-corner hook is added at every end whose HookLocation is not None. DrawingRebar finds each
 * end's mid-thickness point and passes it to Hook with an inward sign: +1 at the start and -1 at
 * the end. This sign makes the hook's X direction fold back over the bar instead of pointing away
 * from it.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB
{
    /// <summary>
    /// 界面图形的绘制工具
    /// </summary>
    public static partial class GeometryShapeUtils
    {
        /// <summary>
        /// 绘制一根钢筋：从location沿X方向，长length、宽diameter，两端按弯钩位置加弯钩。
        /// Up为-Y方向，Bottom为+Y方向（画布翻转Y轴后Bottom朝上）。
        /// </summary>
        /// <param name="geometryGroup">图形组</param>
        /// <param name="diameter">钢筋直径</param>
        /// <param name="length">钢筋长度</param>
        /// <param name="angle">弯钩角度（弧度），如3π/4为135°弯钩</param>
        /// <param name="location">钢筋起点（下边缘）</param>
        /// <param name="startHook">起点弯钩位置</param>
        /// <param name="endHook">终点弯钩位置</param>
        /// <param name="hookLength">弯钩长度</param>
        public static void DrawingRebar(GeometryGroup geometryGroup, int diameter, int length, double angle,
            Point location, HookLocation startHook, HookLocation endHook, int hookLength)
        {
            // A negative length is clamped to 0 because a Rect cannot have a negative width.
            geometryGroup.Children.Add(new RectangleGeometry(new Rect(location, new Size(Math.Max(length, 0), diameter))));
            // Hooks attach at the bar's mid-thickness, which is half a diameter above location.
            var startCenter = new Point(location.X, location.Y + diameter / 2.0);
            var endCenter = new Point(location.X + length, location.Y + diameter / 2.0);
            if (startHook != HookLocation.None)
            {
                geometryGroup.Children.Add(Hook(startCenter, 1, startHook, diameter, angle, hookLength));
            }
            if (endHook != HookLocation.None)
            {
                geometryGroup.Children.Add(Hook(endCenter, -1, endHook, diameter, angle, hookLength));
            }
        }

        /// <summary>
        /// 弯钩：自钢筋端点折回，与钢筋夹角为π-angle
        /// </summary>
        private static Geometry Hook(Point end, int inward, HookLocation hook, int diameter, double angle, int hookLength)
        {
            // UpLeft and UpRight bend toward -Y. Every other non-None location bends toward +Y.
            int side = hook == HookLocation.UpLeft || hook == HookLocation.UpRight ? -1 : 1;
            // For example, an angle of 3π/4 leaves π/4, so the start hook's direction is about
            // (0.707, ±0.707): it points back over the bar at 45°.
            var direction = new Vector(inward * Math.Cos(Math.PI - angle), side * Math.Sin(Math.PI - angle));
            // A perpendicular of half the diameter gives the hook the bar's thickness. The corners
            // end±normal and tip±normal close into a strip.
            var normal = new Vector(-direction.Y, direction.X) * (diameter / 2.0);
            var tip = end + direction * hookLength;
            var figure = new PathFigure { StartPoint = end + normal, IsClosed = true };
            figure.Segments.Add(new PolyLineSegment(new[] { tip + normal, tip - normal, end - normal }, true));
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }
    }
}
