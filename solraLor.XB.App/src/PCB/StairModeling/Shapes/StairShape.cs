/*
 * Traces the stair's front view as one closed, filled figure in the settings' millimetres, with Y
 * pointing up. The path starts at the top-left, runs along the upper platform, then steps down
 * each riser and along each tread to the lower platform. It then drops down the right end, runs
 * back along the sloped soffit, and finishes at the upper platform's underside. The geometry is
 * rebuilt on every read and frozen before it is returned.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.StairModeling.Shapes
{
    /// <summary>
    /// Front view of the stair in millimetres: the upper (left) platform, the steps, the lower
    /// (right) platform and the sloped underside, drawn from the stair settings.
    /// </summary>
    public class StairShape : StairViewShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                var s = Settings;
                double length = s.StairLength;
                double height = s.StairHeight;
                double platThickness = s.PlatformFloorThickness;
                // 平台板长度与每阶踏步高度，与建模时的剖面轮廓相同
                double platLength = (s.StairLength - s.StepFloorWidth * s.StepFloorNumber) * 0.5;
                // The rise is split into StepFloorNumber+1 parts because the last drop lands on
                // the lower platform's top. For example, height 1650 with a 150 platform and 9
                // steps gives 150 per step, so the last tread sits at 300 and then drops to 150.
                double stepHeight = (s.StairHeight - s.PlatformFloorThickness) / (double)(s.StepFloorNumber + 1);

                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(new Point(0, height), true, true);
                    context.LineTo(new Point(platLength, height), true, true);
                    for (int i = 0; i < s.StepFloorNumber; i++)
                    {
                        double x = platLength + i * s.StepFloorWidth;
                        // Each step first drops by one rise at the current x, then runs forward
                        // one tread width at the new level.
                        double y = height - (i + 1) * stepHeight;
                        context.LineTo(new Point(x, y), true, true);
                        context.LineTo(new Point(x + s.StepFloorWidth, y), true, true);
                    }
                    context.LineTo(new Point(length - platLength, platThickness), true, true);
                    context.LineTo(new Point(length, platThickness), true, true);
                    context.LineTo(new Point(length, 0), true, true);
                    // 梯板底面与踏步前缘连线平行，向下偏移梯板厚度
                    Vector nosing = new Point(length - platLength, platThickness) - new Point(platLength, height - stepHeight);
                    nosing.Normalize();
                    // Nosing points right and down, so turning it this way gives a normal that
                    // faces down-left, below the steps.
                    Vector normal = new Vector(nosing.Y, -nosing.X);
                    Point bottom = new Point(platLength, height - stepHeight) + normal * s.StairThickness;
                    // Each end of the soffit is found by solving t = (targetY - bottom.Y) /
                    // nosing.Y. The first target is y = 0; the next line's target is the upper
                    // platform's underside.
                    context.LineTo(bottom + nosing * ((0 - bottom.Y) / nosing.Y), true, true);
                    context.LineTo(bottom + nosing * ((height - platThickness - bottom.Y) / nosing.Y), true, true);
                    context.LineTo(new Point(0, height - platThickness), true, true);
                }
                // Freezing makes the returned geometry read-only.
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
