/*
 * Base of the side-section shapes: it draws the precast panel section and supplies Settings,
 * BeamBottom, BeamLeft and LineLength to the groove, beam and level-line subclasses, which
 * override only DefiningGeometry. Its ViewModel property coerces null to a new default view model
 * and uses FrontViewWallShape.Follow, so edits to the view model or its Settings redraw every
 * subclass.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.FrontView;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Shapes.RightView
{
    /// <summary>
    /// 侧面：预制墙板截面（mm，X沿墙厚、Y向上，原点为墙内侧面的楼面标高处）
    /// </summary>
    public class RightViewWallShape : Shape
    {
        /// <summary>
        /// 窗口的视图模型；窗口设置数据上下文前绑定为空，取默认的
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel",
                typeof(PCQTCWallViewModel),
                typeof(RightViewWallShape),
                new FrameworkPropertyMetadata(new PCQTCWallViewModel(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                      | FrameworkPropertyMetadataOptions.AffectsRender,
                    (d, e) => FrontViewWallShape.Follow((Shape)d, e.NewValue), (d, value) => value ?? new PCQTCWallViewModel()));

        public PCQTCWallViewModel ViewModel
        {
            get => (PCQTCWallViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        protected PCQTCWallModel Settings => ViewModel.Settings;

        /// <summary>
        /// 梁底标高
        /// </summary>
        protected int BeamBottom => Settings.LevelHeight - Settings.BeamHeight + Settings.BeamOverLevelHeight;

        /// <summary>
        /// 梁左边的X：外侧对齐时梁多出的宽度全在外侧，中心对齐时两侧各一半，内侧对齐时与墙齐
        /// </summary>
        protected double BeamLeft
        {
            // OutSide keeps the beam's right edge at x = WallWidth, so any extra width extends to
            // negative x. Example: beam 300 and wall 200 give -100 for OutSide and -50 for Center.
            // Any other type returns 0. A narrower beam gives a positive offset: beam 150 and wall
            // 200 with OutSide give 50. LineLength then covers both parts: with Center, 300 and
            // 200 give max(200, 250) - (-50) = 300.
            get
            {
                switch (Settings.BeamLocaltionType)
                {
                    case BeamLocaltionTypes.OutSide:
                        return -(Settings.BeamWidth - Settings.WallWidth);
                    case BeamLocaltionTypes.Center:
                        return -(Settings.BeamWidth - Settings.WallWidth) / 2.0;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// 标高线的长度：墙与梁的外包宽度
        /// </summary>
        protected double LineLength => Math.Max(Settings.WallWidth, BeamLeft + Settings.BeamWidth) - Math.Min(0, BeamLeft);

        /// <summary>
        /// The panel spans x from 0 to WallWidth and y from BottomOffset up by TotalHeight.
        /// </summary>
        protected override Geometry DefiningGeometry =>
            new RectangleGeometry(new Rect(0, Settings.BottomOffset, Settings.WallWidth, Settings.TotalHeight));
    }
}
