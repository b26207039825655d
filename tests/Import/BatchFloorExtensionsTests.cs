using System.Collections.Generic;
using System.Linq;
using PC.Core.Base;
using PC.Core.Model;
using solraLor.XB.App.PCBatchFloor;
using Xunit;

namespace XB.Tests.Import
{
    public class BatchFloorExtensionsTests
    {
        private static List<Point2i> Outline(params int[] xy) =>
            Enumerable.Range(0, xy.Length / 2).Select(i => new Point2i(xy[2 * i], xy[2 * i + 1])).ToList();

        private static int[] Size(CornerModel corner) => corner.IsHaveCorner ? new[] { corner.Xlength, corner.Ylength } : null;

        [Fact]
        public void EachCornerNotchIsMeasuredFromTheOutlinesBoundingBox()
        {
            // 1000 × 800 with 200 × 100 cut at the lower left and 300 × 50 at the upper right
            FloorCornelModel corners = BatchFloorExtensions.GetFloorCorners(Outline(200, 0, 1000, 0, 1000, 750, 700, 750, 700, 800, 0, 800, 0, 100, 200, 100));

            Assert.Equal(new[] { 200, 100 }, Size(corners.LeftDownCorner));
            Assert.Equal(new[] { 300, 50 }, Size(corners.RightUpCorner));
            Assert.Null(Size(corners.LeftUpCorner));
            Assert.Null(Size(corners.RightDownCorner));
            Assert.False(BatchFloorExtensions.GetFloorCorners(Outline(0, 0, 1000, 0, 1000, 800, 0, 800)).LeftDownCorner.IsHaveCorner);
        }

        [Fact]
        public void ASteppedNotchIsCutIntoStripsAndTheCornerTakesTheStripAtIt()
        {
            // the lower left cut away 300 wide and 100 high, and 100 wide up to 200: the wider
            // region is cut into upright strips, the corner's strip 100 × 200
            FloorCornelModel corners = BatchFloorExtensions.GetFloorCorners(Outline(300, 0, 1000, 0, 1000, 800, 0, 800, 0, 200, 100, 200, 100, 100, 300, 100));
            Assert.Equal(new[] { 100, 200 }, Size(corners.LeftDownCorner));

            // strips with an edge of 5 or less are dropped as slivers
            var region = new List<WW.Math.Point2D> { new WW.Math.Point2D(0, 0), new WW.Math.Point2D(103, 0), new WW.Math.Point2D(103, 10), new WW.Math.Point2D(100, 10), new WW.Math.Point2D(100, 50), new WW.Math.Point2D(0, 50) };
            List<List<WW.Math.Point2D>> strips = BatchFloorExtensions.DeleteUselessSeg(new List<List<WW.Math.Point2D>> { region });
            Assert.Equal(new[] { 100.0 }, strips.Select(s => s.Max(p => p.X) - s.Min(p => p.X)));
        }
    }
}
