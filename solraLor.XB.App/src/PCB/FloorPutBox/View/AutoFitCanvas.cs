/*
 * Scales the canvas's shapes to fit the available space, centres them and flips the Y axis so the
 * drawing's Y increases upward. The drawing's extent is taken as the largest desired width and
 * height among its shapes. Stroke thickness is adjusted so lines keep a constant on-screen width.
 * Labels and text boxes inside child controls get a counter-transform so their text is not
 * mirrored or scaled. If there are no shapes, the canvas arranges as normal.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.FloorPutBox.View
{
    public class AutoFitCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Max over shapes throws if there are no shapes, so only arrange when shapes exist.
            if (this.InternalChildren.OfType<Shape>().Any())
            {
                var maxWidth = this.InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                var maxHeight = this.InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);
                // length is the larger side over the smaller one. Below 1.2 it is doubled and
                // above 2 it is halved. For example, a 400x200 drawing gives 2, which is left
                // unchanged.
                var length = maxWidth / maxHeight;
                if (maxWidth.CompareTo(maxHeight) < 0)
                {
                    length = maxHeight / maxWidth;
                }

                if (length.CompareTo(1.2) < 0)
                {
                    length = length * 2;
                }
                else if (length.CompareTo(2) > 0)
                {
                    length = length / 2;
                }

                // A margin is taken from the smaller arrange dimension. For an 800x600 space and
                // length 2, finalLength is 300, leaving 650x450.
                var finalLength = arrangeSize.Width < arrangeSize.Height
                    ? arrangeSize.Width / length
                    : arrangeSize.Height / length;

                var width = arrangeSize.Width - finalLength / 2;
                var height = arrangeSize.Height - finalLength / 2;

                var transform = new TransformGroup();

                // Each factor is the space over the drawing size, so the drawing is shrunk or enlarged to fit.
                var arg1 = width / maxWidth;
                var arg2 = height / maxHeight;
                // The smaller factor keeps the aspect ratio. Continuing the example, 650/400 =
                // 1.625 and 450/200 = 2.25, so the scale is 1.625.
                var arg3 = arg2 < arg1 ? arg2 : arg1;

                transform.Children.Add(new ScaleTransform(arg3, arg3));
                // This flips Y, and the translation then centres the result. In the example, the
                // offset is 75 on X and 462.5 on Y, so a drawing 325 units high spans 137.5 to
                // 462.5.
                transform.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                transform.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * arg3) / 2,
                    (arrangeSize.Height + maxHeight * arg3) / 2));

                this.RenderTransform = transform;

                foreach (var item in this.InternalChildren.OfType<Shape>())
                {
                    // Dividing by the scale keeps each stroke at about one unit on screen.
                    item.StrokeThickness = 1 / arg3;
                }

                foreach (var conttrol in this.InternalChildren.OfType<Control>())
                {
                    // A non-invertible transform, such as one with a zero scale, has no inverse,
                    // so no counter-transform is applied.
                    if (transform.Inverse == null)
                    {
                        break;
                    }

                    var transform2 = new TransformGroup();
                    transform2.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * arg3) / 2,
                        (arrangeSize.Height + maxHeight * arg3) / 2));
                    // The inverse's scale and flip cancel the canvas's own, so only the placement
                    // changes. Only the first Label and first TextBox in each control receive this
                    // transform.
                    transform2.Children.Add(transform.Inverse as Transform);
                    var label = conttrol.GetChildrenOfType<Label>();
                    if (label != null)
                    {
                        label.RenderTransform = transform2;
                    }

                    var textBox = conttrol.GetChildrenOfType<TextBox>();
                    if (textBox != null)
                    {
                        textBox.RenderTransform = transform2;
                    }
                }
            }

            var size = base.ArrangeOverride(arrangeSize);
            return size;
        }
    }
}
