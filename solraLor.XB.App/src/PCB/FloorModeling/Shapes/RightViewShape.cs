/*
 * Draws the slab outline for the right-hand view as one rectangle, SlabWidth wide and Thickness
 * tall, with its top edge at y 0.
 */
using System.Windows;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorModeling.Shapes
{
    public class RightViewShape : ModelingShape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                GeometryGroup geometryGroup = new GeometryGroup();

                // RightViewXRebarShape adds the same TopExtendLength offset to its circle centers.
                Point SlabLocation = new Point(TopExtendLength, 0);
                Size SlabSize = new Size(SlabWidth, Thickness);

                RectangleGeometry Slab = new RectangleGeometry();
                Slab.Rect = new Rect(SlabLocation, SlabSize);

                geometryGroup.Children.Add(Slab);

                return geometryGroup;
            }
        }
    }
}
