/*
 * A canvas that, on each arrange, scales and centres its Shape children to fit the available size
 * with the Y axis pointing up, and keeps text in child controls readable. It takes the drawing
 * size from the largest desired width and height among the shapes and derives an adjusted aspect
 * ratio and a margin from it. From these it builds a scale, flip and translate group and sets it
 * as the canvas's own RenderTransform. Stroke thickness is divided by the scale so lines keep one
 * screen width. Labels and text boxes found through GetChildrenOfType get a transform that undoes
 * the group.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.FloorModeling.Views
{
    public class AutoFitCanvas:Canvas
    {
        /// <summary>
        /// Runs on every arrange pass, so the transform group and the stroke thicknesses are
        /// rebuilt each time the canvas is laid out again.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // The block runs only when at least one child is a Shape, so Max has values to compare.
            if (InternalChildren.OfType<Shape>().Any())
            {
                //(1)获得图形的宽，高
                var xMax = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                // Width and height maxima are taken separately, so they may come from different
                // shapes. A tallest shape with zero desired height makes the ratio below infinite.
                var yMax = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);

                //(2)图形的长宽比例
                var aspect = xMax / yMax;
                // The ratio is inverted when the drawing is taller than wide, so for positive
                // sizes aspect is at least 1 from here on.
                if (xMax.CompareTo(yMax) < 0)
                {
                    //这时shape的宽度小于其高度
                    aspect = yMax / xMax;
                }

                //(3)图形的比例过于狭长则进行按点放大处理
                if (aspect.CompareTo(1.2) < 0)
                {
                    // Nearly square drawings double their ratio. For example, 110 x 100 gives 1.1,
                    // which becomes 2.2. Ratios from 1.2 up to 2.0 pass through unchanged.
                    aspect = aspect * 2;
                }
                else if (aspect.CompareTo(2.0) > 0)
                {
                    // Long drawings divide their ratio by 3: for example, 300 x 100 gives 3, which
                    // becomes 1.
                    aspect = aspect / 3;
                }

                //(4)图形的缩放倍数是基于画布的界面空间中
                var scalingFator = arrangeSize.Width < arrangeSize.Height ? arrangeSize.Width / aspect : arrangeSize.Height / aspect;

                //(5)由于自动转换的时候，图形要全部显示，因此空间要留出来
                var x = arrangeSize.Width - scalingFator / 3d;
                // With a 600 x 400 canvas and aspect 1, the shorter side gives a scaling factor of
                // 400 and a margin of 133.3, which leaves 466.7 by 266.7 of usable space.
                var y = arrangeSize.Height  - scalingFator / 3d;

                //(6) 图形的转换：从原来的空间转换到具体的空间
                var transform = new TransformGroup();

                // (6.1) 通过计算获得最优的放大倍数
                var multiple1 = x / xMax;
                // Each ratio is the space over the drawing size, so the shapes are shrunk or enlarged to fit.
                // Continuing the example with 300x100: 466.7/300 = 1.556 and 266.7/100 = 2.667, so
                // multiple = 1.556.
                var multiple2 = y / yMax;
                // The smaller ratio wins so that both width and height fit inside the usable
                // space.
                var multiple = multiple2 < multiple1 ? multiple2 : multiple1;

                //(6.2)加入缩放
                transform.Children.Add(new ScaleTransform(multiple, multiple));

                //(6.3)翻转逻辑的Y轴，将其代换到显示空间中的Y轴
                transform.Children.Add(new MatrixTransform(1d, 0, 0, -1d, 0, 0));

                //(6.4) 计算图形位移
                //XMax与YMax代表了两个角度的极端点
                //arrangeSize.Width, arrangeSize.Height 代表的是控件的大小，也可以看成显示空间的大小，因为，控制的大小本身在“自动大小”的时候，也就是它所在的显示空间的大小
                //计算出从图形的最大极端点转换到显示空间的向量，即它们之间的差距，这个公式中，
                //已经把根据图形转换过程造成的位移考虑进去了，所以，图形依然会填满屏幕的空间
                transform.Children.Add(new TranslateTransform((arrangeSize.Width - xMax * multiple) / 2, (arrangeSize.Height + yMax * multiple) / 2));

                //(6.5)完成图形坐标转换信息的设定
                RenderTransform = transform;

                //(7)Shape坐标转换
                foreach (var shape in InternalChildren.OfType<Shape>())
                {
                    //由于控件被放大与缩小的过程中，图形被拉伸，最后导致边框ST的厚度也变化，在返大的情况下，边框会变得很粗，如果缩小很多则会边框过细，会影响美观，要改变这样的情况，可以采样对图形边框再放大的数值再缩放的方式，把图形的边框改变到显示空间中，此时，边框不会与只产生图形一样的效果
                    shape.StrokeThickness = 1d / multiple; //将边框的厚度再按图形缩放比例进行缩放，这样图形的边框就不会被拉伸
                }

                //(8)坐标转换：先用控件的renderTransform。再用父级的RenderTransform，最后应用TransformGroup，这相当于一个控件的完整的坐标方向转换。这样才能在UI界面看到文字的。
                foreach (var control in InternalChildren.OfType<Control>())
                {
                    //TransformGroup/Translate/Matrix
                    var controlTransform = new TransformGroup();
                    // Transform.Inverse is null when the group cannot be inverted, for example
                    // when the scale is zero; controls are then left without a text transform.
                    if (transform.Inverse != null)
                    {
                        // Combined with the canvas's own group, the inverse cancels its scale,
                        // flip and shift. The text therefore stays upright and unscaled, moved
                        // only by this same translation.
                        controlTransform.Children.Add(new TranslateTransform((arrangeSize.Width - xMax * multiple) / 2,
                                (arrangeSize.Height + yMax * multiple) / 2));
                        controlTransform.Children.Add(transform.Inverse as Transform);
                        // GetChildrenOfType returns the first match in depth-first order, so only
                        // one Label and one TextBox per control receive the transform.
                        var label = control.GetChildrenOfType<Label>();
                        if (label != null) label.RenderTransform = controlTransform;
                        var textBox = control.GetChildrenOfType<TextBox>();
                        if (textBox != null) textBox.RenderTransform = controlTransform;
                    }
                }
            }

            // Canvas still places each child from its attached Left and Top values. A
            // RenderTransform acts after layout, so the group set above changes neither those
            // positions nor the returned size.
            return base.ArrangeOverride(arrangeSize);
        }
    }
}
