/*
 * Draws the wall outline as one rectangle in the elevation preview and gives every derived preview
 * shape the same frame. Each shape reads the wall and a vertical shift from two dependency
 * properties that affect measure and render, so setting either one redraws the shape. Model points
 * in feet are scaled by 304.8 into mm, then shifted right by XOffset and up by OffsetY. Rebars
 * turns named straight rebars into line segments in that frame.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.DB.PC;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.SYVENIA.SYVENIAPutBox.Shapes
{
    /// <summary>
    /// 放置预埋件预览的内视图（立面，X沿墙长，Y为高度，mm）：墙体轮廓。其余预览图形继承本类，读同一SyveniaWall，
    /// X整体右移水平钢筋较长的伸出长度，Y整体上移OffsetY
    /// </summary>
    public class PutBoxViewWallShape : Shape
    {
        /// <summary>
        /// The default value is one SYVENIAWall instance, shared by every shape whose SyveniaWall
        /// is never set.
        /// </summary>
        public static readonly DependencyProperty SyveniaWallProperty =
            DependencyProperty.Register("SyveniaWall",
                typeof(SYVENIAWall),
                typeof(PutBoxViewWallShape),
                new FrameworkPropertyMetadata(new SYVENIAWall(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                 | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register("OffsetY",
                typeof(double),
                typeof(PutBoxViewWallShape),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure
                                                   | FrameworkPropertyMetadataOptions.AffectsRender));

        public SYVENIAWall SyveniaWall
        {
            get => (SYVENIAWall)GetValue(SyveniaWallProperty);
            set => SetValue(SyveniaWallProperty, value);
        }

        public double OffsetY
        {
            get => (double)GetValue(OffsetYProperty);
            set => SetValue(OffsetYProperty, value);
        }

        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            // The wall's left end starts at XOffset so that the longer horizontal rebar extension
            // fits on the left. For example, extensions of 200 and 350 put the wall between 350
            // and 350+Length.
            return new RectangleGeometry(new Rect(new Point(XOffset, SyveniaWall.BottomOffset + OffsetY),
                new Size(SyveniaWall.Length, SyveniaWall.Height)));
        }

        /// <summary>
        /// 水平钢筋较长的伸出长度，各图形X方向的整体偏移
        /// </summary>
        protected double XOffset => Math.Max(SyveniaWall.HRebar_LeftExtendedLength, SyveniaWall.HRebar_RightExtendedLength);

        /// <summary>
        /// 模型点（英尺）转为内视图上的点（mm）
        /// </summary>
        protected Point ToView(XYZ xyz)
        {
            // Model Z becomes the view's height and model Y, through the wall, is dropped. For
            // example, X=1 ft maps to 304.8+XOffset.
            return new Point(xyz.X * 304.8 + XOffset, xyz.Z * 304.8 + OffsetY);
        }

        /// <summary>
        /// 按名称画直钢筋：中点沿钢筋方向各伸出半个长度
        /// </summary>
        protected Geometry Rebars(string name)
        {
            var gg = new GeometryGroup();
            // Matches the name exactly and skips rebars that lack a Center or a Normal. If nothing
            // matches, the group is empty and nothing is drawn.
            foreach (var rebar in SyveniaWall.StraightRebars.Where(a => a.Name == name && a.Center != null && a.Normal != null))
            {
                // Length is in mm, so it is divided by 304.8 to add it to the feet-based Center;
                // ToView scales it back. For example, Length 609.6 gives half = Normal × 1 ft.
                var half = rebar.Normal * (rebar.Length / 2.0 / 304.8);
                gg.Children.Add(new LineGeometry(ToView(rebar.Center - half), ToView(rebar.Center + half)));
            }
            return gg;
        }
    }
}
