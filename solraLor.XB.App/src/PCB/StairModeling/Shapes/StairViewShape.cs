/*
 * Base WPF Shape for stair views. The Settings dependency property holds a StairModelingModel, and
 * the shape subscribes to that model's PropertyChanged. As a result, editing a size inside the
 * model re-measures and re-renders the subclass's DefiningGeometry, not only replacing the whole
 * model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.StairModeling.Shapes
{
    /// <summary>
    /// A view of the stair drawn from its settings, redrawn whenever a size in them changes.
    /// </summary>
    public abstract class StairViewShape : Shape
    {
        /// <summary>
        /// AffectsMeasure and AffectsRender cover replacing the whole model. OnSettingsChanged
        /// wires up the edits made inside it.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings",
                typeof(StairModelingModel),
                typeof(StairViewShape),
                new FrameworkPropertyMetadata(new StairModelingModel(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                         | FrameworkPropertyMetadataOptions.AffectsRender, OnSettingsChanged));

        /// <summary>
        /// 设置中的尺寸在属性表中改变时重画
        /// </summary>
        private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = (StairViewShape)d;
            // Unhooking the old model stops it from redrawing this shape after it has been
            // replaced.
            if (e.OldValue is StairModelingModel oldSettings) oldSettings.PropertyChanged -= shape.Redraw;
            if (e.NewValue is StairModelingModel newSettings) newSettings.PropertyChanged += shape.Redraw;
        }

        private void Redraw(object sender, PropertyChangedEventArgs e)
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        public StairModelingModel Settings
        {
            get => (StairModelingModel)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }
    }
}
