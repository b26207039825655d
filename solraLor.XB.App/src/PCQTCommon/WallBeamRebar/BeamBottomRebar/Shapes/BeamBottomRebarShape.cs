/*
 * Base for the shapes drawn in the beam-bottom-rebar window. Each subclass supplies Drawing() in
 * wall millimetres, and DefiningGeometry shifts it by an Offset chosen from the subclass
 * namespace: TopView, RightView, or otherwise the front view. Shared helpers derive the beam
 * bottom level, the beam side Y, the stirrup, and the planned bar height and Y positions from the
 * selected wall and the current settings. A shape redraws when its ViewModel is set and on every
 * PropertyChanged of that view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Shapes
{
    /// <summary>
    /// 梁底筋窗口各视图图形的基类：读所选墙的数据（mm）与底筋设置，各视图画其一部分；
    /// 立面X沿墙长、侧面X沿墙厚、平面X沿墙长，竖向均为Y向上
    /// </summary>
    public abstract class BeamBottomRebarShape : Shape
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel",
                typeof(BeamBottomRebarViewModel),
                typeof(BeamBottomRebarShape),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure
                                                    | FrameworkPropertyMetadataOptions.AffectsRender, OnViewModelChanged));

        /// <summary>
        /// 视图模型（及其参数）的值改动时重画
        /// </summary>
        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = (BeamBottomRebarShape)d;
            if (e.NewValue is BeamBottomRebarViewModel viewModel)
            {
                // Invalidating measure as well as render makes the shape re-measure to the new
                // geometry instead of only repainting it.
                viewModel.PropertyChanged += (s, a) => { shape.InvalidateMeasure(); shape.InvalidateVisual(); };
            }
        }

        public BeamBottomRebarViewModel ViewModel
        {
            get => (BeamBottomRebarViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        protected PCQTWall Wall => ViewModel?.PcqtWall;

        /// <summary>
        /// With no settings on the view model, a fresh default model is built on each read: 16 mm
        /// bars, double side, and 200 mm at each end.
        /// </summary>
        protected BeamBottomRebarModel Settings => ViewModel.Settings ?? new BeamBottomRebarModel();

        /// <summary>
        /// 梁底标高
        /// </summary>
        protected int BeamBottom => Wall.LevelHeight - Wall.BeamHeight + Wall.BeamOverLevelHeight;

        /// <summary>
        /// 梁侧面（-Y侧）的Y：梁底以上截面轮廓的最小Y
        /// </summary>
        protected double BeamSideY
        {
            get
            {
                // Profiles whose midpoint lies above the beam bottom belong to the beam. Their
                // smallest start-point Y, in mm, is the beam's -Y face, or 0 when there are none.
                var profiles = Wall.Profiles.Where(a => a.CenterPoint().Z.FeetToMm(2) > BeamBottom).ToList();
                return profiles.Any() ? profiles.Min(a => a.GetEndPoint(0).Y).Feet2Mm() : 0;
            }
        }

        /// <summary>
        /// 梁箍筋的中心Y、底边内侧Z、外宽和直径（与放置底筋时的取法相同，无箍筋时为0）
        /// </summary>
        protected (double y, double z, double width, int diameter) Stirrup
        {
            get
            {
                // A closed hoop takes precedence over an open U stirrup, and only the first one
                // with each name is used.
                var hoop = Wall.HoopRebars.FirstOrDefault(a => a.Name == "梁闭口箍筋");
                if (hoop != null)
                {
                    // Z is the inner face of the bottom leg. For a centre Z of 2750, a height of
                    // 460 and a diameter of 10, it is 2750 − 230 + 10 = 2530.
                    return (hoop.Center.Y.Feet2Mm(), hoop.Center.Z.Feet2Mm() - hoop.HoopRebarHeigh / 2 + hoop.Diameter, hoop.HoopRebarWidth, hoop.Diameter);
                }
                var uRear = Wall.URears.FirstOrDefault(a => a.Name == "梁开口箍筋");
                if (uRear != null)
                {
                    return (uRear.Location.Y.Feet2Mm(), uRear.Location.Z.Feet2Mm() + uRear.Diameter / 2.0, uRear.BottomLength, uRear.Diameter);
                }
                return (0, 0, 0, 0);
            }
        }

        /// <summary>
        /// 底筋中心的标高
        /// </summary>
        protected double BarZ => Stirrup.z + Settings.BeamBottomRebarL + Settings.BeamBottomRebarDiameter / 2.0;

        /// <summary>
        /// 底筋中心的Y：内侧贴箍筋，外侧为其关于梁中心的对称位置，双侧两者都有，居中时距箍筋外边LeftDistance减保护层
        /// </summary>
        protected IEnumerable<double> BarYs()
        {
            var stirrup = Stirrup;
            if (Settings.RebarPosition == BottomRebarPosition.Center)
            {
                // Centre case: with stirrup Y 100, width 200, cover 20 and LeftDistance 50, the
                // bar sits at 100 − 100 − 20 + 50 = 30.
                yield return stirrup.y - stirrup.width / 2 - Wall.ProtectiveLayerThickness + ViewModel.LeftDistance;
                yield break;
            }
            // The inner bar sits at the stirrup's -Y edge plus the stirrup diameter plus half a
            // bar. With Y 100, width 200, a 10 mm stirrup and a 16 mm bar, this is 0 + 10 + 8 =
            // 18.
            double inner = stirrup.y - stirrup.width / 2 + stirrup.diameter + Settings.BeamBottomRebarDiameter / 2.0;
            // DoubleSide passes both checks and yields two bars; InnerSide yields only the inner
            // bar, and OutSide only the mirrored one.
            if (Settings.RebarPosition != BottomRebarPosition.OutSide)
            {
                yield return inner;
            }
            if (Settings.RebarPosition != BottomRebarPosition.InnerSide)
            {
                // The outer bar mirrors the inner one about the beam centre line BeamSideY +
                // BeamWidth/2. With BeamSideY 0 and width 200, inner 18 maps to 182.
                yield return 2 * BeamSideY + Wall.BeamWidth - inner;
            }
        }

        /// <summary>
        /// 已放置的梁底筋
        /// </summary>
        protected IEnumerable<ComplexShapeRebar> PlacedBottomRebars => Wall.ComplexShapeRebars.Where(a => a.Name == "填充墙梁底筋");

        /// <summary>
        /// 已放置的次梁主筋
        /// </summary>
        protected IEnumerable<StraightRebar> PlacedMainRebars => Wall.StraightRebars.Where(a => a.Name == "次梁主筋");

        /// <summary>
        /// 各视图只画其标注所在坐标中不小于0的部分（AutoFitCanvas按原点以上适配），立面、侧面即梁及其下的一段墙
        /// </summary>
        protected BeamBottomRebarShape()
        {
            Clip = new RectangleGeometry(new Rect(0, 0, 1e6, 1e6));
        }

        /// <summary>
        /// 各视图在标注（BeamMiddleRebar的PointStrConverter）坐标中的平移：立面梁底在层高−墙总高+梁顶高出层高处、
        /// 侧面梁底在层高−墙总高处且横向右移墙梁宽差，平面横向平移使梁外侧不小于0
        /// </summary>
        protected Vector Offset
        {
            get
            {
                var view = GetType().Namespace;
                // Top view: a negative beam side Y, say −50, is shifted by +50 so the beam face
                // lands on 0 and is not clipped.
                if (view.EndsWith(".TopView")) return new Vector(0, -Math.Min(0, BeamSideY));
                // Right view example: wall width 240, beam width 200, beam height 500, total
                // height 3000 and beam over level 0 give an offset of (40, −2500).
                if (view.EndsWith(".RightView")) return new Vector(Math.Abs(Wall.Width - Wall.BeamWidth), Wall.BeamHeight - Wall.TotalHeight - Wall.BeamOverLevelHeight);
                return new Vector(0, Wall.BeamHeight - Wall.TotalHeight);
            }
        }

        /// <summary>
        /// 侧面无转换器键的标注起点（与图形同一坐标）：左距自梁左侧、右距自居中的底筋，均在底筋中心高度；钢筋距箍筋底L自箍筋底边，在梁右侧外30
        /// </summary>
        internal Point DimensionStart(string name)
        {
            if (Wall == null) return new Point();
            switch (name)
            {
                case "rightView_leftDim": return new Point(BeamSideY, BarZ) + Offset;
                case "rightView_rightDim": return new Point(BeamSideY + ViewModel.LeftDistance, BarZ) + Offset;
                // Any other name, including the L dimension, falls through to this point.
                default: return new Point(BeamSideY + Wall.BeamWidth + 30, Stirrup.z) + Offset;
            }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // With no wall there is nothing to draw, which is why subclasses can dereference
                // Wall inside Drawing() without checks.
                if (Wall == null) return Geometry.Empty;
                var offset = Offset;
                return new GeometryGroup { Children = { Drawing() }, Transform = new TranslateTransform(offset.X, offset.Y) };
            }
        }

        protected abstract Geometry Drawing();

        protected static Geometry Circle(double x, double y, double diameter) => new EllipseGeometry(new Point(x, y), diameter / 2, diameter / 2);
    }
}
