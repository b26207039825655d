/*
 * Draws the slab's circular and rectangular openings in the shared frame. Locations are converted
 * from feet and shifted by the same rebar-extension offset as the outline, and every opening goes
 * into one GeometryGroup.
 */
using System;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.DB;

namespace solraLor.XB.App.PCB.FloorPutBox.Shapes
{
    public class ShowOpeningShape : PCSlabShape
    {
        protected override Geometry DefiningGeometry => Drawing();

        private Geometry Drawing()
        {
            var geomGroup = new GeometryGroup();

            foreach (CircleOpening opening in PcSlab.CircleOpenings)
            {
                var centerX = opening.Location.X * 304.8 + Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                var centerY = opening.Location.Y * 304.8 + Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);

                var geometry = new EllipseGeometry();
                geometry.Center = new Point(centerX, centerY);

                // The radius is used as given, without the feet-to-millimetre factor that is
                // applied to the centre.
                geometry.RadiusX = opening.Radius;
                geometry.RadiusY = opening.Radius;

                geomGroup.Children.Add(geometry);
            }

            foreach (RectangleOpening opening in PcSlab.RectangleOpenings)
            {
                // Despite their names, these values are the rectangle's lower corner: Location is
                // treated as the centre, and half the length and half the width are subtracted.
                // Example: Location.X of 1 ft, Length 200 and offset 0 give 304.8 - 100 = 204.8.
                var centerX = opening.Location.X * 304.8 - opening.Length / 2.0 + Math.Max(PcSlab.LeftRebarExtendLength, PcSlab.RightRebarExtendLength);
                var centerY = opening.Location.Y * 304.8 - opening.Width / 2.0 + Math.Max(PcSlab.BottomRebarExtendLength, PcSlab.TopRebarExtendLength);

                var point = new Point(centerX, centerY);
                var size = new Size(opening.Length, opening.Width);

                var geometry = new RectangleGeometry();
                geometry.Rect = new Rect(point, size);

                geomGroup.Children.Add(geometry);
            }

            return geomGroup;
        }
    }
}
