/*
 * Draws a 100 mm cross marking where a box will be placed on the wall's inner view. The cross is
 * positioned by two dependency properties plus the wall bottom offset and the X and Y offsets
 * inherited from PutBoxViewWallShape.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 内视图：待放置预埋件的位置，距墙左端LeftDistance、距墙底BottomDistance处画十字
    /// </summary>
    public class BoxShape : PutBoxViewWallShape
    {
        public static readonly DependencyProperty LeftDistanceProperty =
            DependencyProperty.Register("LeftDistance", typeof(double), typeof(BoxShape),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty BottomDistanceProperty =
            DependencyProperty.Register("BottomDistance", typeof(double), typeof(BoxShape),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double LeftDistance
        {
            get => (double)GetValue(LeftDistanceProperty);
            set => SetValue(LeftDistanceProperty, value);
        }

        public double BottomDistance
        {
            get => (double)GetValue(BottomDistanceProperty);
            set => SetValue(BottomDistanceProperty, value);
        }

        /// <summary>
        /// The geometry is built fresh from the current property values each time it is requested.
        /// </summary>
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var size = 50;
            // Y adds the wall's bottom offset to BottomDistance: a bottom offset of 20,
            // BottomDistance 500 and OffsetY 0 put the centre at Y 520.
            var center = new Point(LeftDistance + XOffset, SyveniaWall.BottomOffset + BottomDistance + OffsetY);
            var gg = new GeometryGroup();
            // Arms of 50 each way give a cross 100 wide and 100 high.
            gg.Children.Add(new LineGeometry(center - new Vector(size, 0), center + new Vector(size, 0)));
            gg.Children.Add(new LineGeometry(center - new Vector(0, size), center + new Vector(0, size)));
            return gg;
        }
    }
}
