using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.StairModeling.Shapes
{
    /// <summary>
    /// Top view of the stair in millimetres: the stair outline, its step edges and the joining
    /// plate beside the lower (right) platform on the side the settings name.
    /// </summary>
    public class StairTopVeiwShape : StairViewShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                var s = Settings;
                double platLength = (s.StairLength - s.StepFloorWidth * s.StepFloorNumber) * 0.5;
                // 左连接板在宽度起点一侧：楼梯上移其长度，图形自0起（AutoFitCanvas按图形自原点的尺寸适配）
                double y0 = s.PlatformJoinLength > 0 && s.PlatformJoinMode != PlatformJoinOptions.Right ? s.PlatformJoinLength : 0;
                GeometryGroup geometryGroup = new GeometryGroup();
                geometryGroup.Children.Add(new RectangleGeometry(new Rect(0, y0, s.StairLength, s.StairWidth)));
                for (int i = 0; i <= s.StepFloorNumber; i++)
                {
                    double x = platLength + i * s.StepFloorWidth;
                    geometryGroup.Children.Add(new LineGeometry(new Point(x, y0), new Point(x, y0 + s.StairWidth)));
                }
                if (s.PlatformJoinLength > 0)
                {
                    // 左连接在宽度起点一侧，右连接在宽度终点一侧
                    double y = s.PlatformJoinMode == PlatformJoinOptions.Right ? s.StairWidth : 0;
                    geometryGroup.Children.Add(new RectangleGeometry(new Rect(s.StairLength - platLength, y, platLength, s.PlatformJoinLength)));
                }
                return geometryGroup;
            }
        }
    }
}
