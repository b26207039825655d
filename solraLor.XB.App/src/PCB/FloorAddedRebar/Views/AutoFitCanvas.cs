/*
 * Scales its Shape children and flips them vertically so the drawing fits the available space with
 * a margin and keeps thin strokes. Labels and text boxes inside Control children get a
 * counter-transform so their text stays readable. All of this is recomputed on each arrange pass
 * before the normal Canvas layout.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;


namespace solraLor.XB.App.PCB.FloorAddedRebar.Views
{
    public class AutoFitCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Only runs when at least one child is a Shape, because Max over an empty sequence
            // throws.
            if (InternalChildren.OfType<Shape>().Any())
            {
                var maxWidth = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                var maxHeight = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);

                // The ratio only sets the margin: below 1.2 it is doubled, above 2 it is halved.
                // Example: 800×600 space and a 4000×2000 drawing give ratio 2, unchanged, so size
                // is 300, width 650 and height 450.
                var ratio = maxWidth / maxHeight;

                if (ratio.CompareTo(1.2) < 0)
                {
                    ratio *= 2;
                }
                else if (ratio.CompareTo(2) > 0)
                {
                    ratio /= 2;
                }

                var size = arrangeSize.Width < arrangeSize.Height ? (arrangeSize.Width / ratio) : (arrangeSize.Height / ratio);

                var width = arrangeSize.Width - (size / 2);
                var height = arrangeSize.Height - (size / 2);

                var transformGroup = new TransformGroup();

                // Each factor is the space over the drawing size, so a small drawing is enlarged to fit.
                var rateWidth = width / maxWidth;
                var rateHeight = height / maxHeight;

                // The smaller factor wins so both dimensions fit: 650/4000 = 0.1625 against
                // 450/2000 = 0.225 gives 0.1625.
                var rate = rateHeight < rateWidth ? rateHeight : rateWidth;

                transformGroup.Children.Add(new ScaleTransform(rate, rate));
                // Mirroring Y makes drawing Y point up; the translation adds the scaled height
                // back so the flipped drawing lands in view, centred.
                transformGroup.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                transformGroup.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * rate) / 2, (arrangeSize.Height + maxHeight * rate) / 2));
                RenderTransform = transformGroup;

                foreach (var shape in InternalChildren.OfType<Shape>())
                {
                    // Dividing by the scale keeps strokes about one unit wide on screen.
                    shape.StrokeThickness = 1 / rate;
                }

                foreach (var control in InternalChildren.OfType<Control>())
                {
                    if (transformGroup.Inverse != null)
                    {
                        // Text gets the canvas inverse plus the centring offset, so it is neither
                        // mirrored nor scaled.
                        var gp = new TransformGroup();
                        gp.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * rate) / 2, (arrangeSize.Height + maxHeight * rate) / 2));
                        gp.Children.Add(transformGroup.Inverse as Transform);
                        var label = control.GetChildrenOfType<Label>();
                        if (label != null)
                        {
                            label.RenderTransform = gp;
                        }
                        var textBox = control.GetChildrenOfType<TextBox>();
                        if (textBox != null)
                        {
                            textBox.RenderTransform = gp;
                        }
                    }
                }
            }



            return base.ArrangeOverride(arrangeSize);
        }
    }
}
