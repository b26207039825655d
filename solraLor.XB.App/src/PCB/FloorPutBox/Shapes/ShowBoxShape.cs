/*
 * Draws each electrical box of the slab as an 86-unit square with both diagonals, in the same
 * shifted frame as the slab outline. Each box gets its own frozen StreamGeometry, and all of them
 * are collected in a GeometryGroup.
 */
using System;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.DB;
using xyz = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.PCB.FloorPutBox.Shapes
{
    public class ShowBoxShape : PCSlabShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var geomGroup = new GeometryGroup();

            var BoxSize = 86;
            foreach (ElectricalBox box in PcSlab.ElectricalBoxs)
            {
                var geometry = new StreamGeometry();
                //设置内部填充
                geometry.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext innerContext = geometry.Open())
                {
                    // box.Left and box.Bottom are used as the square's centre, in drawing units
                    // with no feet conversion. 86 / 2 is integer division, giving 43. Example:
                    // Left 1000 with offset 120 gives a left edge of 1077 and a right edge of
                    // 1163.
                    var left = box.Left - BoxSize / 2 + Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                    var bottom = box.Bottom - BoxSize / 2 + Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);
                    var p1 = new Point(left, bottom);
                    var p2 = new Point(left + BoxSize, bottom);
                    var p3 = new Point(left + BoxSize, bottom + BoxSize);
                    var p4 = new Point(left, bottom + BoxSize);

                    // The figure is left open, but the fourth LineTo returns to p1, so the
                    // square's outline still closes.
                    innerContext.BeginFigure(p1, isFilled: true, isClosed: false);
                    innerContext.LineTo(p2, isStroked: true, isSmoothJoin: true);
                    innerContext.LineTo(p3, isStroked: true, isSmoothJoin: true);
                    innerContext.LineTo(p4, isStroked: true, isSmoothJoin: true);
                    innerContext.LineTo(p1, isStroked: true, isSmoothJoin: true);

                    // The diagonals p2–p4 and p1–p3 are separate open figures that together draw
                    // the cross inside the square.
                    innerContext.BeginFigure(p2, isFilled: true, isClosed: false);
                    innerContext.LineTo(p4, isStroked: true, isSmoothJoin: true);

                    innerContext.BeginFigure(p1, isFilled: true, isClosed: false);
                    innerContext.LineTo(p3, isStroked: true, isSmoothJoin: true);
                }

                geometry.Freeze();

                geomGroup.Children.Add(geometry);
            }

            return geomGroup;
        }
    }
}
