/*
 * A dimension label that draws a length along a direction from a start point and lets the user
 * edit that length in place. Its geometry and appearance come from dependency properties. Each of
 * them re-measures and re-renders the control when it changes, so bindings can drive the drawing.
 * A mouse click on the label opens a TextBox when IsEditable is true. Pressing Return or Escape
 * moves focus away, and the LostFocus handler then commits the typed value. Committing updates
 * Length and may shift StartPoint along the normalized Vector, depending on the Move mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Views
{
    /// <summary>
    /// DimensionControl.xaml 的交互逻辑
    /// </summary>
    public partial class DimensionControl : UserControl
    {
        /// <summary>
        /// Holds the displayed dimension value, and the in-place editor reads and writes it. Like
        /// every property below, a change forces measure and render passes.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register(name: "Length", propertyType: typeof(double), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: 0.0d,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(name: "IsEditable", propertyType: typeof(bool), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: false,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register(name: "StartPoint", propertyType: typeof(Point), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: default(Point),
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        public static readonly DependencyProperty VectorProperty =
            DependencyProperty.Register(name: "Vector", propertyType: typeof(Vector), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: default(Vector),
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public Vector Vector
        {
            get { return (Vector)GetValue(VectorProperty); }
            set { SetValue(VectorProperty, value); }
        }

        public static readonly DependencyProperty ScalingFactorProperty =
            DependencyProperty.Register(name: "ScalingFactor", propertyType: typeof(double), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: 0.0d,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public double ScalingFactor
        {
            get { return (double)GetValue(ScalingFactorProperty); }
            set { SetValue(ScalingFactorProperty, value); }
        }

        public static readonly DependencyProperty AuxiliaryLengthProperty =
            DependencyProperty.Register(name: "AuxiliaryLength", propertyType: typeof(double), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: 0.0d,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public double AuxiliaryLength
        {
            get { return (double)GetValue(AuxiliaryLengthProperty); }
            set { SetValue(AuxiliaryLengthProperty, value); }
        }

        /// <summary>
        /// Defaults to 2.0 when no value is set.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register(name: "Thickness", propertyType: typeof(double), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: 2.0d,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// Defaults to 40.0 when no value is set.
        /// </summary>
        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register(name: "OffsetY", propertyType: typeof(double), ownerType: typeof(DimensionControl),
                typeMetadata: new FrameworkPropertyMetadata(defaultValue: 40.0d,
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        /// <summary>
        /// Selects how an edited Length shifts StartPoint: Start keeps it, End moves it forward by
        /// the full change, and Both moves it back by half the change.
        /// </summary>
        public enum MoveMode
        {
            Start,
            End,
            Both
        }

        /// <summary>
        /// The mode by which the dimension is moved.
        /// </summary>
        public MoveMode Move { get; set; }

        public DimensionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless IsEditable is true. Otherwise it clears the static IsLREdited flag
        /// on BeamBottomRebarViewModel before editing starts.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEditable)
            {
                BeamBottomRebarViewModel.IsLREdited = false;
                this.TextBox.Visibility = Visibility.Visible;
                this.TextBox.Text = this.Length.ToString();
                // The commit handler is attached on each click rather than once in the
                // constructor.
                this.TextBox.LostFocus += TextBox_LostFocus;
                // Sizes the editor at 10 units per character of the current value. For example, a
                // Length of 1250 gives "1250", which is 4 characters and a MinWidth of 40.
                this.TextBox.MinWidth = this.Length.ToString().Count() * 10;
                this.TextBox.Focus();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The change is taken before Length is overwritten, because it is measured against
                // the old value. If the text fails to parse, the exception is swallowed, so
                // Length, StartPoint and the TextBox visibility all stay as they were.
                double change = double.Parse(this.TextBox.Text) - this.Length;

                this.Length = double.Parse(this.TextBox.Text);
                this.TextBox.Visibility = Visibility.Hidden;

                // Vector is a value type, so normalizing this local copy leaves the Vector
                // property unchanged, and only the unit direction scales the change.
                Vector direction = Vector;
                direction.Normalize();

                switch (Move)
                {
                    // For example, Length goes from 100 to 120, so the change is 20, and Vector
                    // (3,4) normalizes to (0.6,0.8). Start leaves StartPoint alone, End adds
                    // (12,16) to it, and Both subtracts (6,8).
                    case MoveMode.Start:
                        break;
                    case MoveMode.End:
                        StartPoint += direction * change;
                        break;
                    case MoveMode.Both:
                        StartPoint -= direction * change / 2.0;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Return and Escape both move focus to DimCanvas. That makes the TextBox lose focus, which
        /// runs the commit. Escape therefore also applies the typed value rather than discarding
        /// it.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                this.DimCanvas.Focus();
            }
        }
    }
}
