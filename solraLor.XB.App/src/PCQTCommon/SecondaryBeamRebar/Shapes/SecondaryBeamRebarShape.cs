/*
 * Abstract base for all shapes of the secondary-beam rebar window. It holds the view model and
 * reads the wall, the settings and the selected opening from it on every access. It calls the
 * subclass's Drawing only when Wall is non-null.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Shapes
{
    /// <summary>
    /// 次梁主筋窗口各视图图形的基类：读所选墙的数据（mm）、所选次梁（梁上洞口）与主筋设置，各视图画其一部分
    /// </summary>
    public abstract class SecondaryBeamRebarShape : Shape
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel",
                typeof(SecondaryBeamRebarViewModel),
                typeof(SecondaryBeamRebarShape),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure
                                                    | FrameworkPropertyMetadataOptions.AffectsRender, OnViewModelChanged));

        /// <summary>
        /// 视图模型（及其参数）的值改动时重画
        /// </summary>
        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = (SecondaryBeamRebarShape)d;
            if (e.NewValue is SecondaryBeamRebarViewModel viewModel)
            {
                // Only the view model's own PropertyChanged is watched, so changes inside Settings
                // redraw only if the view model raises them itself.
                viewModel.PropertyChanged += (s, a) => { shape.InvalidateMeasure(); shape.InvalidateVisual(); };
            }
        }

        public SecondaryBeamRebarViewModel ViewModel
        {
            get => (SecondaryBeamRebarViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        protected PCQTWall Wall => ViewModel?.PcqtWall;

        /// <summary>
        /// ViewModel is dereferenced without a check, but every Drawing runs only after Wall, and
        /// so ViewModel, is non-null. A null Settings falls back to the defaults of a fresh model.
        /// </summary>
        protected SecondaryBeamRebarModel Settings => ViewModel.Settings ?? new SecondaryBeamRebarModel();

        /// <summary>
        /// 梁底标高
        /// </summary>
        protected int BeamBottom => Wall.LevelHeight - Wall.BeamHeight + Wall.BeamOverLevelHeight;

        /// <summary>
        /// 所选次梁：名称"次梁N"取第N个梁上洞口，其他名称取第一个；没有时为空
        /// </summary>
        protected RectangleOpening SBeam => FindSBeam(Wall, Settings.SecondaryBeamName);

        /// <summary>
        /// 墙上名为name的次梁（窗口标注的转换器同样取用）
        /// </summary>
        internal static RectangleOpening FindSBeam(PCQTWall wall, string name)
        {
            // Null becomes empty, which leaves number 1 and so the first opening. A name with the
            // prefix is stripped and parsed: "次梁2" gives 2 and the second opening. A rest that
            // does not parse makes TryParse set 0, which returns null, and numbers beyond the
            // opening count also return null.
            name = name ?? "";
            int number = 1;
            if (name.Contains("次梁"))
            {
                int.TryParse(name.Replace("次梁", "").Trim(), out number);
            }
            return number >= 1 && number <= wall.BeamOpenings.Count ? wall.BeamOpenings[number - 1] : null;
        }

        /// <summary>
        /// 主筋根数
        /// </summary>
        protected int RebarCount => (int)Settings.SBeamMainRebarCount;

        protected override Geometry DefiningGeometry => Wall == null ? Geometry.Empty : Drawing();

        protected abstract Geometry Drawing();

        protected static Geometry Circle(double x, double y, double diameter) => new EllipseGeometry(new Point(x, y), diameter / 2, diameter / 2);
    }
}
