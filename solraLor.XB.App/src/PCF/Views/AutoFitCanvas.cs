/*
 * Fits the canvas's Shape children into the arranged size on every arrange pass. It takes the
 * largest desired width and height among the shapes, derives one uniform scale, flips Y to point
 * up and centres the drawing, all through the canvas's own RenderTransform. Strokes are rescaled
 * to stay one unit thick, and labels and text boxes inside Control children get a
 * counter-transform. With no Shape children, only the base Canvas arrangement runs.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCF.Views
{
    public class AutoFitCanvas : Canvas
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // 修改缩放比和平移的变换
            if (InternalChildren.OfType<Shape>().Any())
            {
                // 假定所有元素都是 Shape
                var width = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                var height = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);
                //根据长宽比处理外观比例问题
                var ratio = width / height;
                // After this, ratio is long side over short side, so it is at least 1.
                if (width.CompareTo(height) < 0)
                {
                    ratio = height / width;
                }
                // Near-square drawings (ratio under 1.2) have their ratio tripled, and ratios over
                // 2 are halved. For example, 1.1 becomes 3.3, 3 becomes 1.5, and 1.5 is kept.
                if (ratio.CompareTo(1.2) < 0)
                {
                    ratio *= 3;
                }
                else if (ratio.CompareTo(2) > 0)
                {
                    ratio /= 2;
                }

                // Example: with a 600 × 400 arrange size and ratio 1.5, size is about 266.7, tranY
                // 466.7 and tranX 266.7.
                var size = arrangeSize.Width < arrangeSize.Height
                    ? arrangeSize.Width/ratio
                    : arrangeSize.Height / ratio;
                var tranY = arrangeSize.Width - size / 2;
                var tranX = arrangeSize.Height - size / 2;
                var transGroup = new TransformGroup();

                //计算图形长宽与窗口长度之比
                var widthRadio = tranY / width;
                var heightRadio = tranX / height;
                // The smaller of the two fractions is used as one scale for both axes, so the
                // drawing keeps its proportions.
                var radio = heightRadio < widthRadio ? heightRadio : widthRadio;
                transGroup.Children.Add(new ScaleTransform(radio, radio));
                // 将y轴镜像，使y轴方向向上
                transGroup.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                // 把坐标原点平移到控件中心
                transGroup.Children.Add(new TranslateTransform(
                    (arrangeSize.Width - width * radio) / 2,
                    (arrangeSize.Height + height * radio) / 2));

                RenderTransform = transGroup;

                // 将图形线宽除以 scale，使线宽不受变换影响
                foreach (var i in InternalChildren.OfType<Shape>())
                {
                    // Dividing by the scale cancels it, leaving strokes one unit wide on screen.
                    i.StrokeThickness = 1 / radio;
                }

                //保证文字正向显示 
                foreach (var i in InternalChildren.OfType<Control>())
                {
                    if (transGroup.Inverse != null)
                    {
                        var transGroup2 = new TransformGroup();
                        // The Y flip is undone on the labels and text boxes so their text stays
                        // upright. Each lookup is checked before it is used.
                        transGroup2.Children.Add(new TranslateTransform(
                            (arrangeSize.Width - width * radio) / 2,
                            (arrangeSize.Height + height * radio) / 2));
                        transGroup2.Children.Add(transGroup.Inverse as Transform);
                        var textLabel = DependencyObjectHelper.GetChildrenOfType<Label>(i);
                        var textBox = DependencyObjectHelper.GetChildrenOfType<TextBox>(i);

                        if (textLabel != null)
                            textLabel.RenderTransform = transGroup2;
                        if (textBox != null)
                            textBox.RenderTransform = transGroup2;
                    }
                }
            }

            return base.ArrangeOverride(arrangeSize);
        }
    }
}
