/*
 * Fits the Shape children into the panel on each arrange pass. It takes the largest Shape
 * DesiredSize as the drawing extent and picks one uniform scale that fits that extent into the
 * panel less a 50-unit margin. It then sets the canvas's own RenderTransform to scale the figure,
 * flip the y axis so drawing y grows upward, and centre the figure. Shapes get a stroke thickness
 * divided by the scale. Labels and TextBoxes inside controls, and four named TextBlocks, get a
 * counter-transform so their text stays upright and unscaled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// 自动调整缩放的画布类
    /// </summary>
    public class AutoFitCanvas : Canvas
    {
        /// <summary>
        /// Works on the size handed in by the parent, then passes that size, possibly enlarged, to
        /// Canvas.ArrangeOverride, which places children at their Canvas.Left/Top. Worked case: a
        /// panel of 650 x 450 and a largest Shape of 1200 x 800 give an aim of 600 x 400, a scale
        /// of 0.5 on both axes, and an offset of (25, 425).
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // With no Shape children, the canvas skips the transforms and arranges as a plain Canvas.
            // Max below needs at least one Shape.
            if (InternalChildren.OfType<Shape>().Any())
            {
                //获取图形边界宽度最大值
                var maxWidth = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);

                //获取图形边界高度最大值
                var maxHeight = InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);

                //界面宽度预留(防止双击窗口后，画布绘制出界)
                var reserveWidth = 50;

                //界面高度预留(防止双击窗口后，画布绘制出界)
                var reserveHeight = 50;

                //调整界面的宽高，防出界
                if (arrangeSize.Width - (reserveWidth) <= 0) { arrangeSize.Width = arrangeSize.Width + reserveWidth; }
                // A panel 50 units or smaller in either axis is grown by 50. This keeps aimWidth
                // and aimHeight from going negative; a panel of size 0 still gets 0, so the scale is 0.
                if (arrangeSize.Height - (reserveHeight) <= 0) { arrangeSize.Height = arrangeSize.Height + reserveHeight; }

                //界面有效绘制宽度
                var aimWidth = arrangeSize.Width - reserveWidth;

                //界面有效绘制高度
                var aimHeight = arrangeSize.Height - reserveHeight;

                //边界宽度相对界面缩小的倍数，若放大，则会小于1
                var scaleXr_min = Math.Min(aimWidth / maxWidth, aimWidth / maxWidth);

                //边界高度相对界面缩小的倍数，若放大，则会小于1
                var scaleYr_min = Math.Min(aimHeight / maxHeight, maxHeight / aimHeight);

                //边界宽度超过高度时以宽度为基准，反之以高度为基准
                var multiple = Math.Min(scaleXr_min, scaleYr_min);

                //界面的宽度比边界的宽度大
                if (arrangeSize.Width.CompareTo(maxWidth) > 0)
                {
                    //边界最大宽度相对界面缩小的倍数，因宽度过大，这个缩小倍数一定是大于1的
                    scaleXr_min = Math.Max(aimWidth / maxWidth, aimWidth / maxWidth);
                }

                //界面的高度比边界的高度大
                if (arrangeSize.Height.CompareTo(maxHeight) > 0)
                {
                    //边界最大高度相对界面缩小的倍数 ，因高度过大，这个缩小倍数一定是大于1的
                    scaleYr_min = Math.Max(aimHeight / maxHeight, aimHeight / maxHeight);
                }

                //边界宽度超过高度时以宽度为基准，反之以高度为基准
                multiple = Math.Min(scaleXr_min, scaleYr_min);

                //剖面缩放大小
                var scaleTransform = new ScaleTransform(multiple, multiple);

                //创建镜向平面的矩阵
                var mirror = new MatrixTransform(1, 0, 0, -1, 0, 0);

                //最后平移的距离
                var translateTransform = new TranslateTransform((arrangeSize.Width - maxWidth * multiple) / 2,
                        (arrangeSize.Height + maxHeight * multiple) / 2);

                //处理剖面图与画布的关系
                var transformGroup = new TransformGroup();
                // Children apply in insertion order: scale, then mirror, then translation. Tracing
                // the 650 x 450 case: drawing point (0, 0) lands at (25, 425), and (1200, 800)
                // becomes (600, 400), then (600, -400), then (625, 25). The figure therefore fills
                // 25..625 by 25..425, centred with a 25-unit border. Putting the translation
                // earlier would scale and flip the offset too.
                transformGroup.Children.Add(scaleTransform);
                transformGroup.Children.Add(mirror);
                transformGroup.Children.Add(translateTransform);
                // The transform sits on the canvas itself, so it applies to every child, including
                // ones not adjusted below. A new group replaces the previous one on each arrange
                // pass.
                RenderTransform = transformGroup;

                //保持线宽，使各尺寸在缩放时像素不变
                foreach (var i in InternalChildren.OfType<Shape>())
                {
                    // Dividing by the scale cancels it for strokes: at scale 0.5 the thickness
                    // becomes 2 and renders as 1 unit. The positive test skips the division when
                    // the scale is 0, which a panel of size 0 produces.
                    if (multiple > 0) { i.StrokeThickness = 1.0 / multiple; }
                }

                //保持文字大小，使各尺寸在缩放时各文字大小不变
                foreach (var i in InternalChildren.OfType<Control>())
                {
                    // Inverse is null when the group cannot be inverted, as with a scale of 0;
                    // then no counter-transform is set.
                    if (transformGroup.Inverse != null)
                    {
                        // The child transform is the same offset translation followed by the
                        // inverse of the canvas group G. With the default transform origin, a text
                        // point p at layout position o ends on screen at p + G(o). The text keeps
                        // its natural size and is not flipped, while its anchor o is read in
                        // drawing units and lands where the figure's own point o is drawn.
                        var transformGroup2 = new TransformGroup();
                        transformGroup2.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * multiple) / 2, (arrangeSize.Height + maxHeight * multiple) / 2));
                        transformGroup2.Children.Add((transformGroup.Inverse as Transform));
                        // Only the first Label and the first TextBox found in the control's visual
                        // tree get the transform. If the control's template has not been applied,
                        // nothing is found and nothing is set.
                        var label = i.GetChildrenOfType<Label>();
                        if (label != null) { label.RenderTransform = transformGroup2; }
                        // Label and TextBox are searched separately, so a control holding both
                        // gets the transform on each.
                        var label2 = i.GetChildrenOfType<TextBox>();
                        if (label2 != null) { label2.RenderTransform = transformGroup2; }
                    }
                }
                // Only TextBlocks with the four names below are adjusted; any other TextBlock
                // keeps its own transform and position and is scaled and flipped with the figure.
                var txbs = InternalChildren.OfType<TextBlock>().ToList();
                foreach (var item in txbs)
                {
                    // The group does not change inside the loop, so a null Inverse means no
                    // TextBlock is adjusted at all.
                    if (transformGroup.Inverse == null) { break; }
                    //正视平面剪力墙内洞口尺寸标注
                    if (item.Name== "frontView_Inner")
                    {
                        item.HorizontalAlignment = HorizontalAlignment.Center;
                        item.VerticalAlignment = VerticalAlignment.Center;
                        item.TextAlignment = TextAlignment.Center;
                        var transformGroup2 = new TransformGroup();
                        transformGroup2.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * multiple) / 2, (arrangeSize.Height + maxHeight * multiple) / 2));
                        transformGroup2.Children.Add((transformGroup.Inverse as Transform));
                        item.RenderTransform = transformGroup2;
                        // Because of the counter-transform these offsets are in drawing units.
                        // maxWidth / 2 is the figure's horizontal middle. With y flipped, a
                        // drawing y of -maxHeight lands one figure height below the figure's
                        // bottom edge, which is drawing y 0.
                        Canvas.SetLeft(item, maxWidth / 2);
                        Canvas.SetTop(item, -maxHeight);
                    }
                    //正视平面剪力墙外洞口尺寸标注
                    if (item.Name == "frontView_Out")
                    {
                        item.HorizontalAlignment = HorizontalAlignment.Center;
                        item.VerticalAlignment = VerticalAlignment.Center;
                        item.TextAlignment = TextAlignment.Center;
                        var transformGroup2 = new TransformGroup();
                        transformGroup2.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * multiple) / 2, (arrangeSize.Height + maxHeight * multiple) / 2));
                        transformGroup2.Children.Add((transformGroup.Inverse as Transform));
                        item.RenderTransform = transformGroup2;
                        Canvas.SetLeft(item, maxWidth / 2);
                        // A drawing y of 2.5 * maxHeight puts this anchor one and a half figure
                        // heights above the figure's top edge, which is drawing y maxHeight.
                        Canvas.SetTop(item, 2.5 * maxHeight);
                    }
                    //右视剖面剪力墙距梁顶偏移值（内）
                    if (item.Name == "rightView_Inner")
                    {
                        item.HorizontalAlignment = HorizontalAlignment.Center;
                        item.VerticalAlignment = VerticalAlignment.Center;
                        item.TextAlignment = TextAlignment.Center;
                        var transformGroup2 = new TransformGroup();
                        transformGroup2.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * multiple) / 2, (arrangeSize.Height + maxHeight * multiple) / 2));
                        transformGroup2.Children.Add((transformGroup.Inverse as Transform));
                        item.RenderTransform = transformGroup2;
                        // The fixed -600 and +300 are drawing units, so on screen they scale with
                        // the figure; at scale 0.5 this anchor sits 300 screen units left of the
                        // centre line, at mid height.
                        Canvas.SetLeft(item, maxWidth / 2 - 600);
                        Canvas.SetTop(item, maxHeight / 2);
                    }
                    //右视剖面剪力墙距梁顶偏移值（外）
                    if (item.Name == "rightView_Out")
                    {
                        item.HorizontalAlignment = HorizontalAlignment.Center;
                        item.VerticalAlignment = VerticalAlignment.Center;
                        item.TextAlignment = TextAlignment.Center;
                        var transformGroup2 = new TransformGroup();
                        transformGroup2.Children.Add(new TranslateTransform((arrangeSize.Width - maxWidth * multiple) / 2, (arrangeSize.Height + maxHeight * multiple) / 2));
                        transformGroup2.Children.Add((transformGroup.Inverse as Transform));
                        item.RenderTransform = transformGroup2;
                        // Same vertical middle as the inner label, but 300 drawing units right of
                        // centre instead of 600 left.
                        Canvas.SetLeft(item, maxWidth / 2+ 300);
                        Canvas.SetTop(item, maxHeight / 2);
                    }
                }
            }
            // Reached in both branches; with Shapes present it receives the enlarged size when the
            // panel was 50 or less in an axis.
            return base.ArrangeOverride(arrangeSize);
        }
    }
}
