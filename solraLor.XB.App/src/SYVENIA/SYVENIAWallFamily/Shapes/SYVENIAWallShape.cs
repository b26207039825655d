using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.DB.PC;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Shapes
{
    /// <summary>
    /// 墙窗体各视图图形的基类：读同一SyveniaWall，各视图按自己的投影把模型点画到视图上（mm）
    /// </summary>
    public abstract class SYVENIAWallShape : Shape
    {
        /// <summary>
        /// The default is one SYVENIAWall instance shared by every shape that leaves this property
        /// unset. Any change re-measures and re-renders the shape.
        /// </summary>
        public static readonly DependencyProperty SyveniaWallProperty =
            DependencyProperty.Register("SyveniaWall",
                typeof(SYVENIAWall),
                typeof(SYVENIAWallShape),
                new FrameworkPropertyMetadata(new SYVENIAWall(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                                 | FrameworkPropertyMetadataOptions.AffectsRender));

        public SYVENIAWall SyveniaWall
        {
            get => (SYVENIAWall)GetValue(SyveniaWallProperty);
            set => SetValue(SyveniaWallProperty, value);
        }

        /// <summary>
        /// 水平钢筋较长的伸出长度，各图形X方向的整体偏移
        /// </summary>
        protected double XOffset => Math.Max(SyveniaWall.HRebar_LeftExtendedLength, SyveniaWall.HRebar_RightExtendedLength);

        /// <summary>
        /// 模型点（英尺）转为本视图上的点（mm）
        /// </summary>
        protected abstract Point ToView(XYZ xyz);

        /// <summary>
        /// 按名称画直钢筋：在本视图中有长度的画成线，垂直于本视图的画成直径大小的圆
        /// </summary>
        protected Geometry Rebars(string name)
        {
            var gg = new GeometryGroup();
            // Bars missing a Center or Normal are skipped, since both are needed to project them.
            foreach (var rebar in SyveniaWall.StraightRebars.Where(a => a.Name == name && a.Center != null && a.Normal != null))
            {
                // Length is in mm and Center is in feet, so the half-length is converted to feet
                // first. A 3000 mm bar extends about 4.92 ft each way.
                var half = rebar.Normal * (rebar.Length / 2.0 / 304.8);
                var start = ToView(rebar.Center - half);
                var end = ToView(rebar.Center + half);
                // A bar whose projection is shorter than its diameter runs into the view. It is
                // drawn as a circle of that diameter at its centre.
                if ((end - start).Length < rebar.Diameter)
                {
                    gg.Children.Add(new EllipseGeometry(ToView(rebar.Center), rebar.Diameter / 2.0, rebar.Diameter / 2.0));
                }
                else
                {
                    gg.Children.Add(new LineGeometry(start, end));
                }
            }
            return gg;
        }
    }
}
