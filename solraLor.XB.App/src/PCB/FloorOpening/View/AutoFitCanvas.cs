/*
 * A Canvas that, on each arrange, scales its Shape children to fit the space it is given, flips
 * the Y axis so that Y grows upward, and centres the drawing by setting its own RenderTransform.
 * The scale comes from the largest desired width and height among the shapes, reduced by a margin
 * that depends on their aspect ratio. Each Shape's stroke is then thinned by the same factor.
 * Label and TextBox elements inside Control children get a translate followed by the inverse of
 * the canvas transform. Child placement itself is left to the base Canvas arrange.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.FloorOpening.View
{
    /// <summary>
    /// 自动缩放Canvas
    /// </summary>
    public class AutoFitCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (InternalChildren.OfType<Shape>().Any())
            {
                // Width and height are maxima taken separately, so they can come from two
                // different shapes.
                double width = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                double height = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);
                // The ratio of the longer side to the shorter one; a 100 by 50 drawing gives 2.0
                // either way round.
                double showCenterMultiple = width / height;
                if (width.CompareTo(height) < 0)
                {
                    showCenterMultiple = height / width;
                }
                // A ratio under 1.2 is doubled and one over 2.0 is halved, so 1.0 becomes 2.0, 3.0
                // becomes 1.5, and 1.5 stays.
                if (showCenterMultiple.CompareTo(1.2) < 0)
                {
                    showCenterMultiple *= 2;
                }
                else if (showCenterMultiple.CompareTo(2.0) > 0)
                {
                    showCenterMultiple /= 2;
                }

                // For an arrange size of 400 by 300 and a ratio of 2, this is 300 / 2 = 150. Half
                // of it, 75, is then taken off each side, leaving 325 by 225.
                double parentSideLength = arrangeSize.Width < arrangeSize.Height ? arrangeSize.Width / showCenterMultiple : arrangeSize.Height / showCenterMultiple;

                double spaceWidth = arrangeSize.Width - parentSideLength / 2;
                double spaceHeight = arrangeSize.Height - parentSideLength / 2;

                TransformGroup transformGroup = new TransformGroup();

                //计算缩放倍数
                double widthScaling = spaceWidth / width;
                double heightScaling = spaceHeight / height;
                // The smaller factor keeps the aspect ratio: 325 / 100 = 3.25 against 225 / 50 =
                // 4.5 gives 3.25.
                double scaling = heightScaling < widthScaling ? heightScaling : widthScaling;

                transformGroup.Children.Add(new ScaleTransform(scaling, scaling));
                transformGroup.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                // After the flip, content lies in negative Y, so adding height * scaling centres
                // it vertically.
                transformGroup.Children.Add(new TranslateTransform((arrangeSize.Width - width * scaling) / 2, (arrangeSize.Height + height * scaling) / 2));
                RenderTransform = transformGroup;


                //线宽根据父容器缩放
                foreach (Shape item in InternalChildren.OfType<Shape>())
                {
                    // Dividing by the scale makes strokes come out one unit wide after scaling.
                    item.StrokeThickness = 1 / scaling;
                }

                //文本根据父容器缩放但是文本不反向
                foreach (Control item in InternalChildren.OfType<Control>())
                {
                    // Inverse is null when the transform cannot be inverted, for example when the
                    // scale is zero.
                    if (transformGroup.Inverse == null) break;
                    TransformGroup transformGroup2 = new TransformGroup();
                    transformGroup2.Children.Add(new TranslateTransform((arrangeSize.Width - width * scaling) / 2, (arrangeSize.Height + height * scaling) / 2)); //需要减去的
                    transformGroup2.Children.Add(transformGroup.Inverse as Transform); //变换的反转换

                    Label label = item.GetChildrenOfType<Label>();
                    if (label != null) label.RenderTransform = transformGroup2;
                    TextBox textBox = item.GetChildrenOfType<TextBox>();
                    if (textBox != null) textBox.RenderTransform = transformGroup2;
                }
            }

            var size = base.ArrangeOverride(arrangeSize);
            return size;
        }
    }
}
