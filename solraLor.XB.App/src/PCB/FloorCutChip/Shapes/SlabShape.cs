using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.App.PCB.FloorCutChip.ViewModel;
using solraLor.XB.App.PCB.FloorPutBox.Shapes;

namespace solraLor.XB.App.PCB.FloorCutChip.Shapes
{
    /// <summary>
    /// Draws the slab's Length by Width outline with a notch cut from each corner the settings
    /// turn on, shifted like the rest of the slab.
    /// </summary>
    public class SlabShape : PCSlabShape
    {
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(FloorCutChipModel), typeof(SlabShape),
                new FrameworkPropertyMetadata(new FloorCutChipModel(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender, OnSettingsChanged));

        /// <summary>
        /// The grid edits the settings in place: the notches are drawn again on each change.
        /// </summary>
        private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shape = (SlabShape)d;
            if (e.NewValue is FloorCutChipModel settings)
            {
                settings.PropertyChanged += (s, a) =>
                {
                    shape.InvalidateMeasure();
                    shape.InvalidateVisual();
                };
            }
        }

        public FloorCutChipModel Settings
        {
            get => (FloorCutChipModel)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            double l = PcSlab.Length;
            double w = PcSlab.Width;
            var s = Settings;
            // The top corners lie at Y = 0, as the command measures them (the model's Y = 0 edge, which
            // the window's AutoFitCanvas turns to the bottom); a notched corner becomes three points.
            var points = new List<Point>();
            if (s.LeftTopShow) points.AddRange(new[] { new Point(0, s.LeftTopWidth), new Point(s.LeftTopLength, s.LeftTopWidth), new Point(s.LeftTopLength, 0) });
            else points.Add(new Point(0, 0));
            if (s.RightTopShow) points.AddRange(new[] { new Point(l - s.RightTopLength, 0), new Point(l - s.RightTopLength, s.RightTopWidth), new Point(l, s.RightTopWidth) });
            else points.Add(new Point(l, 0));
            if (s.RightBottomShow) points.AddRange(new[] { new Point(l, w - s.RightBottomWidth), new Point(l - s.RightBottomLength, w - s.RightBottomWidth), new Point(l - s.RightBottomLength, w) });
            else points.Add(new Point(l, w));
            if (s.LeftBottomShow) points.AddRange(new[] { new Point(s.LeftBottomLength, w), new Point(s.LeftBottomLength, w - s.LeftBottomWidth), new Point(0, w - s.LeftBottomWidth) });
            else points.Add(new Point(0, w));

            var geometry = new StreamGeometry();
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext ctx = geometry.Open())
            {
                for (int i = 0; i < points.Count; i++)
                {
                    var p = points[i];
                    p.X += Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                    p.Y += Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);
                    if (i == 0)
                    {
                        ctx.BeginFigure(p, true, true);
                    }
                    else
                    {
                        ctx.LineTo(p, true, true);
                    }
                }
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
