/*
 * Fits the Canvas's Shape children into the available area on every arrange pass. It scales them
 * uniformly by the largest Shape extent, flips the y axis so coordinates grow upward, and centres
 * the result. Label and TextBox elements found inside Control children get an inverse transform so
 * their text keeps normal size and orientation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace solraLor.XB.App.PCB.StairModeling.View {
   
    public class AutoFitCanvas : Canvas {
        protected override Size ArrangeOverride(Size arrangeSize) {
            if(this.InternalChildren.OfType<Shape>().Any()) {
                var maxX = this.InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Width);
                var maxY = this.InternalChildren.OfType<Shape>().Max(i => i.DesiredSize.Height);
                // The margin is a tenth of the shorter side; e.g. 800×600 gives 60, leaving
                // 740×540.
                var margin = arrangeSize.Width < arrangeSize.Height ? arrangeSize.Width / 10 : arrangeSize.Height / 10;
                var realWidth = arrangeSize.Width - margin;
                var realHeight = arrangeSize.Height - margin;
                var transform = new TransformGroup();
                // The drawing is scaled up or down to fill the area less the margin; with no extent
                // yet the scale stays 0.
                var xScale = maxX > 0 ? realWidth / maxX : 0;
                var yScale = maxY > 0 ? realHeight / maxY : 0;
                // The smaller scale wins so both axes fit: a 2910×1700 drawing in 740×540 gives
                // 0.254 against 0.318, so 0.254.
                var scale = yScale < xScale ? yScale : xScale;
                transform.Children.Add(new ScaleTransform(scale, scale));
                // Flips y, after which the translate below adds the scaled height so the flipped
                // drawing lands back inside the area, e.g. y from 84 to 516 in a 600-high area.
                transform.Children.Add(new MatrixTransform(1, 0, 0, -1, 0, 0));
                transform.Children.Add(new TranslateTransform((arrangeSize.Width - (maxX * scale)) / 2, ((arrangeSize.Height + (maxY * scale))) / 2));
                this.RenderTransform = transform;
                foreach(var sh in this.InternalChildren.OfType<Shape>()) {
                    // Dividing by the scale keeps strokes one unit thick after scaling.
                    sh.StrokeThickness = 1 / scale;
                }
                // 数据未到时图形为空、缩放为0，变换不可逆：标注文字不变换（同其他AutoFitCanvas）
                if(transform.Inverse != null)
                foreach(var ct in this.InternalChildren.OfType<Control>()) {
                    var invertTransform = new TransformGroup();
                    invertTransform.Children.Add(new TranslateTransform((arrangeSize.Width - (maxX * scale)) / 2, ((arrangeSize.Height + (maxY * scale))) / 2));
                    // The inverse cancels the scale, flip and centring, and the leading translate
                    // re-adds the centring offset, leaving text unscaled and upright.
                    invertTransform.Children.Add(transform.Inverse as Transform);
                    // Only the first Label and the first TextBox inside each control are adjusted.
                    var label = ct.GetChildrenOfType<Label>();
                    if(label != null) label.RenderTransform = invertTransform;
                    var textBox = ct.GetChildrenOfType<TextBox>();
                    if(textBox != null) textBox.RenderTransform = invertTransform;
                }
            }
            return base.ArrangeOverride(arrangeSize);
        }
    }
}
