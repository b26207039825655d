using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.StairModeling.Shapes
{
    /// <summary>
    /// Top view of the stair in millimetres: the stair outline, its step edges and the joining
    /// plate beside the lower (right) platform on the side the settings name.
    /// </summary>
    public class StairTopVeiwShape : Shape
    {
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings",
                typeof(StairModelingModel),
                typeof(StairTopVeiwShape),
                new FrameworkPropertyMetadata(new StairModelingModel(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                         | FrameworkPropertyMetadataOptions.AffectsRender, OnSettingsChanged));

        /// <summary>
        /// 设置中的尺寸在属性表中改变时重画
        /// </summary>
        private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = (StairTopVeiwShape)d;
            if (e.OldValue is StairModelingModel oldSettings) oldSettings.PropertyChanged -= shape.Redraw;
            if (e.NewValue is StairModelingModel newSettings) newSettings.PropertyChanged += shape.Redraw;
        }

        private void Redraw(object sender, PropertyChangedEventArgs e)
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        public StairModelingModel Settings
        {
            get => (StairModelingModel)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var s = Settings;
                double platLength = (s.StairLength - s.StepFloorWidth * s.StepFloorNumber) * 0.5;
                GeometryGroup geometryGroup = new GeometryGroup();
                geometryGroup.Children.Add(new RectangleGeometry(new Rect(0, 0, s.StairLength, s.StairWidth)));
                for (int i = 0; i <= s.StepFloorNumber; i++)
                {
                    double x = platLength + i * s.StepFloorWidth;
                    geometryGroup.Children.Add(new LineGeometry(new Point(x, 0), new Point(x, s.StairWidth)));
                }
                if (s.PlatformJoinLength > 0)
                {
                    // 左连接在宽度起点一侧，右连接在宽度终点一侧
                    double y = s.PlatformJoinMode == PlatformJoinOptions.Right ? s.StairWidth : -s.PlatformJoinLength;
                    geometryGroup.Children.Add(new RectangleGeometry(new Rect(s.StairLength - platLength, y, platLength, s.PlatformJoinLength)));
                }
                return geometryGroup;
            }
        }
    }
}
