/*
 * Shows a dimension whose Length can be edited in place and keeps its StartPoint consistent with
 * the new length. Every dependency property is registered with AffectsMeasure and AffectsRender,
 * so changing any of them triggers a new layout and redraw. When IsEditable is true, a mouse press
 * on the label opens a TextBox holding the current Length. Pressing Enter or Escape sends focus to
 * the Canvas element, so the box loses focus. The LostFocus handler then parses the text, stores
 * it as Length, and shifts StartPoint along Vector according to Move.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Views
{
	/// <summary>
	/// DimensionControl.xaml 的交互逻辑
	/// </summary>
	public partial class DimensionControl : UserControl
	{
		public enum MoveMode
		{
			Start, End, Both
		}

		/// <summary>
		/// Move is an auto-property, so it starts at MoveMode.Start, the first enum member; with
		/// that value an edit changes only Length and leaves StartPoint where it is.
		/// </summary>
		public MoveMode Move { get; set; }

		/// <summary>
		/// 长度
		/// </summary>
		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length",
			typeof(double), typeof(DimensionControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure 
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public double Length
		{
			get { return (double)GetValue(LengthProperty); }
			set { SetValue(LengthProperty, value); }
		}

		/// <summary>
		/// 是否可编辑
		/// </summary>
		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable",
			typeof(bool), typeof(DimensionControl),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure 
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public bool IsEditable
		{
			get { return (bool)GetValue(IsEditableProperty); }
			set { SetValue(IsEditableProperty, value); }
		}

		/// <summary>
		/// 起始点
		/// </summary>
		public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint",
			typeof(Point), typeof(DimensionControl),
			new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsMeasure
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public Point StartPoint
		{
			get { return (Point)GetValue(StartPointProperty); }
			set { SetValue(StartPointProperty, value); }
		}

		/// <summary>
		/// 方向
		/// </summary>
		public static readonly DependencyProperty VectorProperty = DependencyProperty.Register("Vector",
			typeof(Vector), typeof(DimensionControl),
			new FrameworkPropertyMetadata(new Vector(), FrameworkPropertyMetadataOptions.AffectsMeasure
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public Vector Vector
		{
			get { return (Vector)GetValue(VectorProperty); }
			set { SetValue(VectorProperty, value); }
		}

		/// <summary>
		/// 缩放因子
		/// </summary>
		public static readonly DependencyProperty ScalingFactorProperty = DependencyProperty.Register("ScalingFactor",
			typeof(double), typeof(DimensionControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public double ScalingFactor
		{
			get { return (double)GetValue(ScalingFactorProperty); }
			set { SetValue(ScalingFactorProperty, value); }
		}

		/// <summary>
		/// 辅助长度
		/// </summary>
		public static readonly DependencyProperty AuxiliaryLengthProperty = DependencyProperty.Register("AuxiliaryLength",
			typeof(double), typeof(DimensionControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public double AuxiliaryLength
		{
			get { return (double)GetValue(AuxiliaryLengthProperty); }
			set { SetValue(AuxiliaryLengthProperty, value); }
		}

		/// <summary>
		/// 厚度
		/// </summary>
		public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness",
			typeof(double), typeof(DimensionControl),
			new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.AffectsMeasure
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public double Thickness
		{
			get { return (double)GetValue(ThicknessProperty); }
			set { SetValue(ThicknessProperty, value); }
		}

		/// <summary>
		/// Y偏距
		/// </summary>
		public static readonly DependencyProperty OffsetYProperty = DependencyProperty.Register("OffsetY",
			typeof(double), typeof(DimensionControl),
			new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure
			| FrameworkPropertyMetadataOptions.AffectsRender));

		public double OffsetY
		{
			get { return (double)GetValue(OffsetYProperty); }
			set { SetValue(OffsetYProperty, value); }
		}

		public DimensionControl()
		{
			InitializeComponent();
			// Enter stays in the box (the window's default button does not take it); KeyUp applies it.
			TextBox.KeyDown += (s, e) => { if (e.Key == Key.Return) e.Handled = true; };
		}

		/// <summary>
		/// Does nothing unless IsEditable is true. It resets the static IsLREdited flag on the view
		/// model before showing the box.
		/// </summary>
		private void Label_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (IsEditable)
			{
				//切换编辑
				PCQTCWallViewModel.IsLREdited = false;
				TextBox.Visibility = Visibility.Visible;
				// Seeds the box with the current Length so the user edits the existing value
				// rather than typing it from scratch.
				TextBox.Text = Length.ToString();
				TextBox.LostFocus += TextBox_LostFocus;
				// Width comes from the character count of the current value: "1250" has 4
				// characters, so the box gets a MinWidth of 40.
				TextBox.MinWidth = Length.ToString().Count() * 10;
				TextBox.Focus();
			}
		}

		/// <summary>
		/// If the text does not parse, the first Parse throws before anything is assigned. The
		/// empty catch swallows the exception, so the box stays visible and Length and StartPoint
		/// keep their old values.
		/// </summary>
		void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			try
			{
				// The change is taken before Length is overwritten: with Length 1000 and text
				// "1200", subtractLength is 200.
				double subtractLength = double.Parse(TextBox.Text) - Length;
				Length = double.Parse(TextBox.Text);
				TextBox.Visibility = Visibility.Hidden;
				Vector direction = Vector;
				// Normalizing makes the shift equal the length change in the same units as Length,
				// whatever Vector's magnitude is. For example, Vector (0, 5) becomes (0, 1).
				direction.Normalize();
				// Start leaves StartPoint where it is. End adds the unit direction times the change, so a
				// change of 200 adds direction * 200. Both subtracts half of that, direction * 100.
				switch (Move)
				{
					case MoveMode.Start:
						break;
					case MoveMode.End:
						StartPoint = StartPoint + direction * subtractLength;
						break;
					case MoveMode.Both:
						StartPoint = StartPoint - direction * subtractLength / 2;
						break;
					default:
						break;
				}
			}
			catch { }
		}

		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Escape applies the typed value just like Enter, because both only move focus away
			// from the box.
			if (e.Key == Key.Return || e.Key == Key.Escape)
			{
				// Moving focus to the Canvas element makes the TextBox lose focus, which raises
				// TextBox_LostFocus and commits the value.
				Canvas.Focus();
			}
		}
	}
}
