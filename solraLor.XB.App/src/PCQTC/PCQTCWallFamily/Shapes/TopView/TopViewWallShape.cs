/*
 * Draws the plan view of the precast panel and the beam on it as two rectangles with the same
 * length and X position, offset in Y by the beam location type. Subclasses such as TopViewLRShape
 * reuse the ViewModel property, the origin offsets and the Settings shortcuts. Edits to the view
 * model or its Settings redraw through FrontViewWallShape.Follow, and a null ViewModel is coerced
 * to a new default one.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.TopView
{
    /// <summary>
    /// 平面：预制墙板及其上的梁（mm，X沿墙长、Y沿墙厚）
    /// </summary>
    public class TopViewWallShape : Shape
    {
        /// <summary>
        /// 窗口的视图模型；窗口设置数据上下文前绑定为空，取默认的
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel",
                typeof(PCQTCWallViewModel),
                typeof(TopViewWallShape),
                new FrameworkPropertyMetadata(new PCQTCWallViewModel(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                      | FrameworkPropertyMetadataOptions.AffectsRender,
                    (d, e) => FrontViewWallShape.Follow((Shape)d, e.NewValue), (d, value) => value ?? new PCQTCWallViewModel()));

        public PCQTCWallViewModel ViewModel
        {
            get => (PCQTCWallViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// 图形原点
        /// </summary>
        protected double leftOffset = 0;
        /// <summary>
        /// Both origin fields are 0 and nothing in this class changes them. Every rectangle here
        /// and in TopViewLRShape is placed relative to them.
        /// </summary>
        protected double topOffset = 0;

        /// <summary>
        /// These read Settings on every access, so each redraw sees the current values.
        /// </summary>
        protected int WallLength => ViewModel.Settings.WallLength;
        protected int WallWidth => ViewModel.Settings.WallWidth;
        protected int BeamWidth => ViewModel.Settings.BeamWidth;
        protected int LeftSideLength => ViewModel.Settings.LeftSideLength;
        protected int RightSideLength => ViewModel.Settings.RightSideLength;

        /// <summary>
        /// 梁定位：1外侧对齐，2内侧对齐，3中心对齐
        /// </summary>
        protected int BeamLocaltionType => (int)ViewModel.Settings.BeamLocaltionType;

        protected override Geometry DefiningGeometry => Drawing();

        /// <summary>
        /// 梁宽于墙时，梁沿Y从topOffset起，墙按梁定位下移（与两侧现浇段同一基线）
        /// </summary>
        private Geometry Drawing()
        {
            GeometryGroup gg = new GeometryGroup();
            double wallY = topOffset;
            double beamY = topOffset;
            // Only the narrower of wall and beam is shifted. Example: wall 200, beam 300 and type
            // 3 give overhang 100, wallY 50 and beamY 0. Wall 200, beam 150 and type 1 give beamY
            // 50 and wallY 0. Equal widths give overhang 0 and no shift.
            var overhang = Math.Abs(BeamWidth - WallWidth);
            if (BeamWidth > WallWidth)
            {
                wallY += BeamLocaltionType == 1 ? overhang : BeamLocaltionType == 3 ? overhang / 2d : 0;
            }
            else
            {
                beamY += BeamLocaltionType == 1 ? overhang : BeamLocaltionType == 3 ? overhang / 2d : 0;
            }
            // Both rectangles start after the left side strip, at leftOffset + LeftSideLength.
            gg.Children.Add(new RectangleGeometry(new Rect(new Point(leftOffset + LeftSideLength, wallY), new Size(WallLength, WallWidth))));
            gg.Children.Add(new RectangleGeometry(new Rect(new Point(leftOffset + LeftSideLength, beamY), new Size(WallLength, BeamWidth))));
            return gg;
        }
    }
}
