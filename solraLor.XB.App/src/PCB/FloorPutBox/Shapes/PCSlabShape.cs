/*
 * Draws the plan outline of a slab as a WPF shape, and is the base class for the overlay shapes
 * that read the same PcSlab property. The outline is a closed quadrilateral through the start
 * points of the slab's Z=0 profile curves, converted from Revit feet to millimetres. It is shifted
 * by the larger left/right and the larger bottom/top rebar extension, the same offset every
 * derived shape adds, so all layers line up in one frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using solraLor.XB.DB;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.PCB.FloorPutBox.Shapes
{
    public class PCSlabShape : Shape
    {
        /// <summary>
        /// AffectsMeasure and AffectsRender make the shape re-measure and redraw, rebuilding
        /// DefiningGeometry, when a new slab is assigned. Changing members of the same PCSlab
        /// object does not do this by itself. The default PCSlab instance is shared by every shape
        /// that has no value set.
        /// </summary>
        public static readonly DependencyProperty PcSlabProperty =
            DependencyProperty.Register("PcSlab",
                typeof(PCSlab),
                typeof(PCSlabShape),
                new FrameworkPropertyMetadata(new PCSlab(), FrameworkPropertyMetadataOptions.AffectsMeasure
                                                            | FrameworkPropertyMetadataOptions.AffectsRender));

        public PCSlab PcSlab
        {
            get => (PCSlab) GetValue(PcSlabProperty);
            set => SetValue(PcSlabProperty, value);
        }

        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var geometry = new StreamGeometry();
            //设置内部填充
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext innerContext = geometry.Open())
            {
                // The default slab (before the window's data context is set) has no profile and
                // draws nothing.
                if (PcSlab.Profiles != null && PcSlab.Profiles.Count > 0)
                {
                    var profiles = PcSlab.Profiles;
                    // Only curves starting at Z=0 are kept, and the next lines index four of them,
                    // so a non-empty profile list needs at least four such curves or the indexing
                    // throws.
                    profiles = profiles.Where(a => a.GetEndPoint(0).Z == 0).ToList();
                    var A = Convert(profiles[0].GetEndPoint(0));
                    var B = Convert(profiles[1].GetEndPoint(0));
                    var C = Convert(profiles[2].GetEndPoint(0));
                    var D = Convert(profiles[3].GetEndPoint(0));
                    var points = new List<Point> { A, B, C, D };
                    for (var index = 0; index < points.Count; index++)
                    {
                        var point = points[index];
                        // Point is a struct, so this edits the local copy, which is then used for
                        // the figure. Example: left extension 50 and right 120 shift X by 120.
                        point.X = point.X + Math.Max(PcSlab.LeftRebarExtendLength,PcSlab.RightRebarExtendLength);
                        point.Y = point.Y + Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);
                        if (index == 0)
                        {
                            innerContext.BeginFigure(point, true, true);
                        }
                        else
                        {
                            innerContext.LineTo(point, true, true);
                        }
                    }
                }
            }

            geometry.Freeze();
            return geometry;
        }

        private Point Convert(XYZ xyz)
        {
            // Revit coordinates are in feet and 1 ft = 304.8 mm; Z is dropped.
            return new Point(xyz.X * 304.8, xyz.Y * 304.8);
        }
    }
}
