/*
 * A WPF user control that draws a dimension annotation whose length can be edited in place. Its
 * geometry and display values are dependency properties, and changing any of them triggers a new
 * measure and render pass. When IsEditable is true, clicking the label shows a text box holding
 * the current length. Pressing Return or Escape moves focus to the canvas, so the text box loses
 * focus. The typed number then replaces Length, and StartPoint shifts along the normalized Vector
 * by all, half or none of the change, depending on Move.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Windows.Controls;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.Views
{
    /// <summary>
    /// DimensionControl.xaml 的交互逻辑
    /// </summary>
    public partial class DimensionControl : UserControl
    {
        // 定义标注移动方式
        public enum MoveMode { Start, End, Both }
        /// <summary>
        /// Picks how StartPoint reacts when Length is edited. As a plain auto-property it starts as
        /// Start, the enum's first value, which leaves StartPoint where it is.
        /// </summary>
        public MoveMode Move { get; set; }
        // 定义依赖属性
        public static readonly DependencyProperty LengthProperty =
        DependencyProperty.Register("Length", typeof(double), typeof(DimensionControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Every registration here uses AffectsRender and AffectsMeasure, so setting any of these
        /// values from code or a binding re-lays out and redraws the control.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(DimensionControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty StartPointProperty =
        DependencyProperty.Register("StartPoint", typeof(Point), typeof(DimensionControl),
            new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty VectorProperty =
            DependencyProperty.Register("Vector", typeof(Vector), typeof(DimensionControl),
            new FrameworkPropertyMetadata(new Vector(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ScalingFactorProperty =
            DependencyProperty.Register("ScalingFactor", typeof(double), typeof(DimensionControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty AuxiliaryLengthProperty =
            DependencyProperty.Register("AuxiliaryLength", typeof(double), typeof(DimensionControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(DimensionControl),
            new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register("OffsetY", typeof(double), typeof(DimensionControl),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        // 属性包装器
        public double Length
        {
            // Each wrapper only reads or writes the dependency property, so bindings and styles
            // that set the property directly skip these accessors.
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }
        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }
        public Vector Vector
        {
            get { return (Vector)GetValue(VectorProperty); }
            set { SetValue(VectorProperty, value); }
        }
        public double ScalingFactor
        {
            get { return (double)GetValue(ScalingFactorProperty); }
            set { SetValue(ScalingFactorProperty, value); }
        }
        public double AuxiliaryLength
        {
            get { return (double)GetValue(AuxiliaryLengthProperty); }
            set { SetValue(AuxiliaryLengthProperty, value); }
        }
        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        // 构造函数
        public DimensionControl()
        {
            InitializeComponent();
        }
        // 事件
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // When IsEditable is false a click does nothing and the label stays read-only.
            if (IsEditable)
            {
                // 设置文本框的可视性
                TextBox.Visibility = Visibility.Visible;
                // 初始化文本框为当前长度
                TextBox.Text = Length.ToString();
                // 订阅文本框的失去焦点事件
                TextBox.LostFocus += TextBox_LostFocus;
                // Gives about ten units of width per character of the current text. For example,
                // Length 1250.5 prints as "1250.5", six characters, so MinWidth is 60.
                TextBox.MinWidth = Length.ToString().Count()*10;
                // 设置焦点到文本框中
                TextBox.Focus();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // 比较文本框中的长度与标注的长度的差值
                var deltaLength = Convert.ToDouble(TextBox.Text) - Length;
                // 用新的值赋给标注的长度
                Length = Convert.ToDouble(TextBox.Text);
                // 设置文本框可视性
                TextBox.Visibility = Visibility.Collapsed;
                // 移动图形
                var direction = Vector;
                // A zero Vector is not normalized and stays zero, so every mode leaves StartPoint
                // in place.
                if (direction.Length > 0)
                {
                    direction.Normalize();
                }
                // Start leaves StartPoint alone. With delta 200 and Vector (3,4) normalized to
                // (0.6,0.8), End moves StartPoint by (-120,-160) and Both moves it by (-60,-80).
                switch (Move)
                {
                    // StartPoint is the anchor here, so only Length changes.
                    case MoveMode.Start:
                        break;
                    case MoveMode.End:
                        // The whole change is subtracted, so StartPoint moves against the
                        // direction when the length grows and along it when the length shrinks.
                        StartPoint -= direction * deltaLength;
                        break;
                    case MoveMode.Both:
                        // Half the change is applied to StartPoint, splitting the edit between the
                        // two ends.
                        StartPoint -= direction * deltaLength / 2;
                        break;
                }

            }
            catch
            {

            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape does not cancel the edit. Both keys only move focus away, and the resulting
            // LostFocus commits whatever text was typed.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                // Focus has to leave the text box for TextBox_LostFocus to run, so the Canvas
                // element must be able to take focus for the edit to be committed.
                Canvas.Focus();
            }
        }
    }
}
