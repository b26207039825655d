/*
 * A canvas that fits its Shape children into the space it is given and draws them with Y pointing
 * up. On each arrange pass it takes the largest desired size among the shapes and a scale that
 * fits that size inside the arrange size less 50 units. It then mirrors and centres the content.
 * Shape strokes are thinned by the same scale so they keep a constant drawn width. Labels and text
 * boxes inside Control children get a counter-transform so their text is not mirrored or scaled.
 * Children are then placed by the ordinary Canvas arrange.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.Utilities.UI
{
    public class AutoFitCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // The fit transform is only rebuilt when at least one Shape is present; otherwise any
            // earlier RenderTransform is left as it was.
            if (InternalChildren.OfType<UIElement>().Any() && InternalChildren.OfType<Shape>().Any())
            {
                // DesiredSize is filled in by the measure pass, which WPF runs before arrange.
                double I_maxWidth = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                double I_maxHeigh = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);

                int spraedSemi = 50;
                // A side of 50 or less is widened by 50 so the padded size below stays positive;
                // for example, a width of 30 becomes 80, giving a padded width of 30.
                if (arrangeSize.Width - spraedSemi <= 0) arrangeSize.Width += spraedSemi;
                if (arrangeSize.Height - spraedSemi <= 0) arrangeSize.Height += spraedSemi;
                double H_suntnedWidth = arrangeSize.Width - spraedSemi;
                double V_suntnedHeigh = arrangeSize.Height - spraedSemi;

                //保证内容占满整个宽或高
                double H_Atw = Math.Min(H_suntnedWidth / I_maxWidth, H_suntnedWidth / I_maxWidth);
                double V_Atw = Math.Min(V_suntnedHeigh / I_maxHeigh, I_maxHeigh / V_suntnedHeigh);
                double finalAtw = Math.Min(H_Atw, V_Atw);

                if (arrangeSize.Width.CompareTo(I_maxWidth) > 0)
                {
                    H_Atw = Math.Max(H_suntnedWidth / I_maxWidth, H_suntnedWidth / I_maxWidth);
                }

                if (arrangeSize.Height.CompareTo(I_maxHeigh) > 0)
                {
                    V_Atw = Math.Max(V_suntnedHeigh / I_maxHeigh, V_suntnedHeigh / I_maxHeigh);
                }

                // Example: arrange 450×350 with shapes up to 200×100 gives 400/200 = 2 and 300/100
                // = 3, so the scale is 2.
                finalAtw = Math.Min(H_Atw, V_Atw);
                TransformGroup spTransformGroup = new TransformGroup();
                spTransformGroup.Children.Add(new ScaleTransform(finalAtw, finalAtw));
                // After scaling, this mirrors about the X axis so larger Y values are drawn higher
                // up.
                spTransformGroup.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                // With the example above, the translation is (450 − 400) / 2 = 25 and (350 + 200)
                // / 2 = 275. Shape Y values 0 to 100 scale to 0 to 200, flip to −200 to 0, and
                // land at 75 to 275, centred in 350.
                spTransformGroup.Children.Add(new TranslateTransform((arrangeSize.Width - I_maxWidth * finalAtw) / 2,
                    (arrangeSize.Height + I_maxHeigh * finalAtw) / 2));
                RenderTransform = spTransformGroup;

                foreach (Shape shape in InternalChildren.OfType<Shape>())
                {
                    // This keeps strokes near one unit wide once drawn; at a scale of 2, the
                    // thickness is set to 0.5.
                    shape.StrokeThickness = 1 / finalAtw;
                }

                foreach (Control control in InternalChildren.OfType<Control>())
                {
                    // Inverse is null when the group cannot be inverted, such as at a scale of
                    // zero, and then text is left untransformed.
                    if (spTransformGroup.Inverse != null)
                    {
                        TransformGroup myTransformGroup = new TransformGroup();
                        myTransformGroup.Children.Add(new TranslateTransform((arrangeSize.Width - I_maxWidth * finalAtw) / 2,
                            (arrangeSize.Height + I_maxHeigh * finalAtw) / 2));
                        // Inside the canvas's own transform, this inverse cancels the scale and
                        // mirror, so the text reads upright at its normal size.
                        myTransformGroup.Children.Add(spTransformGroup.Inverse as Transform);

                        Label label = control.GetChildrenOfType<Label>();
                        if (label != null)
                        {
                            label.RenderTransform = myTransformGroup;
                        }

                        TextBox textBlock = control.GetChildrenOfType<TextBox>();
                        if (textBlock != null)
                        {
                            textBlock.RenderTransform = myTransformGroup;
                        }
                    }
                }
            }

            // Children are still placed by their Left and Top values, within the arrange size as
            // it may have been enlarged above.
            return base.ArrangeOverride(arrangeSize);
        }
    }
}
