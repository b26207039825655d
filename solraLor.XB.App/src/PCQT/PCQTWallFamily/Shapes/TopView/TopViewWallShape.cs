using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Shapes.TopView
{
    /// <summary>
    /// Top view of the wall between its side segments, with the beam over it; the wall lies WallShift() in from the beam's edge.
    /// </summary>
    public class TopViewWallShape : PCQTWallShape
    {
        /// <summary>
        /// 俯视图的原点：左侧现浇段左端及梁外侧，与其尺寸标注（PointStrConverter）一致
        /// </summary>
        public TopViewWallShape()
        {
            leftOffset = 100;
            topOffset = 100;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup gg = new GeometryGroup();
                double left = leftOffset + LeftSideLength;
                gg.Children.Add(Rectangle(left, topOffset, WallLength, BeamWidth));
                gg.Children.Add(Rectangle(left, topOffset + WallShift(), WallLength, WallWidth));
                return gg;
            }
        }
    }
}
