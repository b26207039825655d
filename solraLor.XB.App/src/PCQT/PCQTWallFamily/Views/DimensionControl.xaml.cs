/*
 * A WPF user control that draws a dimension from dependency properties (start point, direction
 * vector, length and display settings) and lets the user retype the length in place. Clicking the
 * label opens a TextBox prefilled with the current Length. Pressing Return or Escape moves focus
 * to the Canvas. The resulting LostFocus parses the text, stores it as Length and, depending on
 * Move, shifts StartPoint along Vector's direction. The Label, TextBox and Canvas elements come
 * from the XAML, so InitializeComponent must run before the constructor touches TextBox.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using Binding = System.Windows.Data.Binding;
using Point = System.Windows.Point;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// Interaction logic for DimensionControl.xaml
    /// </summary>
    public partial class DimensionControl : UserControl
    {
        /// <summary>
        /// Chooses how StartPoint reacts to a committed length change; the default Start leaves
        /// StartPoint untouched and only Length changes.
        /// </summary>
        public MoveMode Move { get; set; } = MoveMode.Start;

        public enum MoveMode
        {
            Start,
            End,
            Both
        }

        /// <summary>
        /// Every property registered in this control uses AffectsMeasure and AffectsRender, so
        /// setting any of them makes WPF re-run layout and redraw the control.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register(nameof(Length),
                typeof(double), typeof(DimensionControl),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to false, so label clicks do nothing until a caller or binding enables editing.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(nameof(IsEditable),
                typeof(bool), typeof(DimensionControl),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register(nameof(StartPoint),
                typeof(Point), typeof(DimensionControl),
                new FrameworkPropertyMetadata(new Point(),
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty VectorProperty =
            DependencyProperty.Register(nameof(Vector),
                typeof(Vector), typeof(DimensionControl),
                new FrameworkPropertyMetadata(new Vector(),
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ScalingFactorProperty =
            DependencyProperty.Register(nameof(ScalingFactor),
                typeof(double), typeof(DimensionControl),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AuxiliaryLengthProperty =
            DependencyProperty.Register(nameof(AuxiliaryLength),
                typeof(double), typeof(DimensionControl),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Thickness defaults to 3 and OffsetY to 100, while ScalingFactor and AuxiliaryLength
        /// default to 0.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register(nameof(Thickness),
                typeof(double), typeof(DimensionControl),
                new FrameworkPropertyMetadata(3.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register(nameof(OffsetY),
                typeof(double), typeof(DimensionControl),
                new FrameworkPropertyMetadata(100.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public Point StartPoint
        {
            get => (Point)GetValue(StartPointProperty);
            set => SetValue(StartPointProperty, value);
        }
        public Vector Vector
        {
            get => (Vector)GetValue(VectorProperty);
            set => SetValue(VectorProperty, value);
        }

        public double ScalingFactor
        {
            get => (double)GetValue(ScalingFactorProperty);
            set => SetValue(ScalingFactorProperty, value);
        }

        public double AuxiliaryLength
        {
            get => (double)GetValue(AuxiliaryLengthProperty);
            set => SetValue(AuxiliaryLengthProperty, value);
        }

        public double Thickness
        {
            get => (double)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public double OffsetY
        {
            get => (double)GetValue(OffsetYProperty);
            set => SetValue(OffsetYProperty, value);
        }

        public DimensionControl()
        {
            this.InitializeComponent();
            // Enter stays in the box (the window's default button does not take it); KeyUp applies it.
            TextBox.KeyDown += (s, e) => { if (e.Key == Key.Return) e.Handled = true; };
        }

        /// <summary>
        /// Opens the inline editor only when IsEditable is true, and clears the view model's static
        /// IsLREdited flag before editing begins.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsEditable)
            {
                PCQTWallViewModel.IsLREdited = false;
                TextBox.Visibility = Visibility.Visible;
                TextBox.Text = Length.ToString();
                // The commit handler is attached here, when editing starts, so a length is applied
                // only after the label has been clicked.
                TextBox.LostFocus += TextBox_LostFocus;
                // Sizes the box at 10 units per character of the current text, e.g. "1250" gives a
                // MinWidth of 40.
                TextBox.MinWidth = TextBox.Text.Count() * 10;
                TextBox.Focus();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // If the text does not parse, control jumps to the empty catch, leaving Length and
            // StartPoint unchanged and the TextBox still visible.
            try
            {
                // diff must be computed before Length is overwritten, or it would always be zero.
                // double.Parse uses the current culture's number format.
                var diff = double.Parse(TextBox.Text) - Length;
                Length = double.Parse(TextBox.Text);
                TextBox.Visibility = Visibility.Collapsed;
                // Vector is a struct, so normalizing this local copy leaves the Vector property
                // unchanged; only the direction is used, scaled by diff.
                var unit = Vector;
                unit.Normalize();

                // Example with Vector (1,0), Length 100 and entered 120, so diff is 20: End shifts
                // StartPoint by (20,0) and Both by (-10,0). The shift follows Vector's direction only.
                switch (Move)
                {
                    // Start keeps StartPoint fixed, so the new Length is applied without moving
                    // the origin.
                    case MoveMode.Start:
                        break;
                    case MoveMode.End:
                        StartPoint += unit * diff;
                        break;
                    case MoveMode.Both:
                        // Both moves StartPoint back by half the change, splitting the length
                        // difference across the two ends.
                        StartPoint -= (unit * diff) / 2;
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Return and Escape both pull focus away to the Canvas. The LostFocus that follows applies
        /// the typed value, so Escape commits the entry just as Return does.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                Canvas.Focus();
            }
        }
    }
}
