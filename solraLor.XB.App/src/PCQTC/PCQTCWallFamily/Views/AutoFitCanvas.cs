/*
 * Scales the canvas so its largest Shape extents fit the arranged area with a margin, flips Y so
 * drawing coordinates grow upward, and centres the result. One TransformGroup goes on the canvas
 * itself. Strokes are thinned to match, and any Label or TextBox inside a Control child gets a
 * counter-transform so its text is neither scaled nor mirrored.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCQTC.PCQTCWallFamily.Views
{
    public class AutoFitCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (InternalChildren.OfType<Shape>().Any())
            {
                var maxWidth = InternalChildren.OfType<Shape>().Max((i) => i.DesiredSize.Width);
                var maxHeight = InternalChildren.OfType<Shape>().Max((i) => i.DesiredSize.Height);

                // The ratio is always at least 1. Under 1.2 it is tripled and over 2 it is halved;
                // the shorter side divided by it is a margin, a third of which comes off both
                // sides. E.g. 1000x500 shapes in 600x400 give rate 2, margin 200, space
                // 533.3x333.3 and scale 0.533.
                var rate = maxWidth / maxHeight;
                if (maxWidth.CompareTo(maxHeight) < 0)
                {
                    rate = maxHeight / maxWidth;
                }

                if (rate.CompareTo(1.2) < 0)
                {
                    rate = rate * 3;
                }
                else if (rate.CompareTo(2) > 0)
                {
                    rate = rate / 2;
                }

                var availableArrangeSize = arrangeSize.Width < arrangeSize.Height
                    ? arrangeSize.Width / rate
                    : arrangeSize.Height / rate;

                var newWidth = arrangeSize.Width - availableArrangeSize / 3;
                var newHeight = arrangeSize.Height - availableArrangeSize / 3;
                var renderTransform = new TransformGroup();

                // Each axis ratio is the space over the drawing size, and the smaller
                // of the two is used so the drawing fits both ways.
                var rateX = newWidth / maxWidth;
                var rateY = newHeight / maxHeight;
                var rate2 = rateY < rateX ? rateY : rateX;
                renderTransform.Children.Add(new ScaleTransform(rate2, rate2));
                // After the flip, the Y translation adds the scaled height to centre the drawing;
                // the example gives offsets 33.3 and 333.3.
                renderTransform.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                renderTransform.Children.Add(new TranslateTransform(
                    (arrangeSize.Width - maxWidth * rate2) / 2,
                    (arrangeSize.Height + maxHeight * rate2) / 2));
                RenderTransform = renderTransform;

                foreach (var i in InternalChildren.OfType<Shape>())
                {
                    // Dividing by the scale keeps strokes about one unit thick on screen.
                    i.StrokeThickness = 1 / rate2;
                }

                foreach (var shape in InternalChildren.OfType<Control>())
                {
                    if (renderTransform.Inverse != null)
                    {
                        var transform = new TransformGroup();
                        transform.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * rate2) / 2,
                            (arrangeSize.Height + maxHeight * rate2) / 2));
                        // The canvas transform applies after this one and cancels the inverse,
                        // leaving only the centring shift.
                        transform.Children.Add(renderTransform.Inverse as Transform);

                        if (shape.GetChildrenOfType<Label>() != null)
                        {
                            shape.GetChildrenOfType<Label>().RenderTransform = transform;
                        }
                        if (shape.GetChildrenOfType<TextBox>() != null)
                        {
                            shape.GetChildrenOfType<TextBox>().RenderTransform = transform;
                        }
                    }
                }
            }

            // Children are positioned by normal Canvas rules, whether or not any Shape is present.
            return base.ArrangeOverride(arrangeSize);
        }
    }
}
