/*
 * Checks the geometry helpers on lines lying flat at Z = 0, on planar faces built from square
 * outlines, and on the feet/millimetre conversions and rounding. Intersections, line joining, side
 * tests, outline sizes, face lookup by normal and parallel tests each get their own case.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using Xunit;

namespace XB.Tests.Utilities
{
    public class GeometryTests
    {
        /// <summary>
        /// All test lines lie in the XY plane, so only X and Y matter.
        /// </summary>
        private static Line L(double x0, double y0, double x1, double y1) =>
            Line.CreateBound(new XYZ(x0, y0, 0), new XYZ(x1, y1, 0));

        [Fact]
        public void IntersectPointIsNullForCurvesThatDoNotMeet()
        {
            Assert.True(LineUtils.GetIntersectPoint(L(0, 0, 10, 0), L(5, -5, 5, 5)).IsAlmostEqualTo(new XYZ(5, 0, 0)));
            // Parallel lines at Y = 0 and Y = 1 never meet.
            Assert.Null(LineUtils.GetIntersectPoint(L(0, 0, 10, 0), L(0, 1, 10, 1)));
            // The extended lines would cross at X = 20, but that is past the first line's end at X
            // = 10, so bounded curves give null.
            Assert.Null(LineUtils.GetIntersectPoint(L(0, 0, 10, 0), L(20, -5, 20, 5)));
        }

        [Fact]
        public void JoinLinesMergesCollinearAndNearParallelLinesOnly()
        {
            var lines = new List<Line> { L(0, 0, 4, 0), L(6, 0, 10, 0), L(0, 5, 10, 5) };

            // The two pieces on Y = 0 leave a gap from 4 to 6 yet merge into one line of length
            // 10, while the line on Y = 5 stays apart.
            List<Line> joined = LineUtils.JoinLines(lines, 0.5);

            Assert.Equal(2, joined.Count);
            Assert.Contains(joined, l => l.Length == 10 && l.GetEndPoint(0).Y == 0);
            Assert.Contains(joined, l => l.Length == 10 && l.GetEndPoint(0).Y == 5);
        }

        [Fact]
        public void IsAboveTellsTheSideOfAHorizontalLine()
        {
            Line line = L(0, 0, 10, 0);
            Assert.True(XYZUtils.IsAbove(line, new XYZ(5, 2, 0)));
            Assert.False(XYZUtils.IsAbove(line, new XYZ(5, -2, 0)));
        }

        [Fact]
        public void FaceOutLineSizeGivesLengthAndWidthOfARectangleAndOfAnyOtherOutline()
        {
            var rectangle = new List<Line> { L(0, 0, 6, 0), L(6, 0, 6, 2), L(6, 2, 0, 2), L(0, 2, 0, 0) };
            // A 6 by 2 rectangle comes back as length then width.
            Assert.Equal(new List<double> { 6, 2 }, GeometryUtils.FaceOutLineSize(new Document(), rectangle));

            // An L shape: its extent along the longest edge
            var shape = new List<Line> { L(0, 0, 8, 0), L(8, 0, 8, 1), L(8, 1, 2, 1), L(2, 1, 2, 3), L(2, 3, 0, 3), L(0, 3, 0, 0) };
            // The longest edge runs 8 along X; the extent across it is the full height of 3.
            List<double> size = GeometryUtils.FaceOutLineSize(new Document(), shape);
            Assert.Equal(8, size[0], 6);
            Assert.Equal(3, size[1], 6);
        }

        [Fact]
        public void FacesAreFoundByNormalLargestFirst()
        {
            // Each face is a square of the given size; swapping x and y for the down face turns
            // its normal to -Z, since BasisY × BasisX = -BasisZ.
            PlanarFace Face(double z, XYZ x, XYZ y, double size) => new PlanarFace(new XYZ(0, 0, z), x, y,
                new[] { new Curve[] { L(0, 0, size, 0), L(size, 0, size, size), L(size, size, 0, size), L(0, size, 0, 0) } });
            var small = Face(1, XYZ.BasisX, XYZ.BasisY, 1);
            var large = Face(0, XYZ.BasisX, XYZ.BasisY, 3);
            var down = Face(0, XYZ.BasisY, XYZ.BasisX, 5);
            var solid = new Solid(new Face[] { small, large, down });

            List<PlanarFace> faces = GeometryUtils.GetFaces<PlanarFace>(new List<Solid> { solid });

            // Of the two +Z faces, the larger (area 9) wins over the small one (area 1).
            Assert.Same(large, GeometryUtils.GetFace(faces, XYZ.BasisZ));
            // Faces with the normal come back largest first: 9, then 1.
            Assert.Equal(new[] { large, small }, GeometryUtils.GetFaces(faces, XYZ.BasisZ));
            // Only the down face has normal -Z, and its square outline gives 4 edges.
            Assert.Equal(4, GeometryUtils.GetFaceEdges(faces, -XYZ.BasisZ).Count);
        }

        /// <summary>
        /// A face of another kind with area 1 and normal +Z, so only its type can keep it out of
        /// GetFaces.
        /// </summary>
        private class CurvedFace : Face
        {
            public override double Area => 1;
            public override XYZ Evaluate(UV params_) => XYZ.Zero;
            public override XYZ ComputeNormal(UV point) => XYZ.BasisZ;
            public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, 1, 1);
        }

        [Fact]
        public void GetFacesSkipsFacesOfAnotherKind()
        {
            var planar = new PlanarFace(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, new[] { new Curve[] { L(0, 0, 1, 0), L(1, 0, 1, 1), L(1, 1, 0, 0) } });
            var solid = new Solid(new Face[] { new CurvedFace(), planar });

            // The curved face comes first in the solid and is still left out.
            Assert.Equal(new[] { planar }, GeometryUtils.GetFaces<PlanarFace>(new List<Solid> { solid }));
        }

        [Fact]
        public void LengthsRoundInMillimetres()
        {
            // 1.00001 ft is 304.803048 mm, which rounds to 305.
            Assert.Equal(305, 1.00001.FeetToMm());
            // 1000.4 mm rounded to 0 decimals leaves an end point at 1000 mm.
            Line rounded = Line.CreateBound(XYZ.Zero, new XYZ(1000.4.MmToFeet(), 0, 0)).Round(0);
            Assert.Equal(1000, rounded.Length.Feet2Mm(), 6);
        }

        [Fact]
        public void IsParallelTellsSameFromOppositeDirection()
        {
            // With no flag, opposite directions count as parallel; true demands the same
            // direction, false allows the opposite one.
            Assert.True(XYZ.BasisX.IsParallel(-XYZ.BasisX));
            Assert.False(XYZ.BasisX.IsParallel(-XYZ.BasisX, true));
            Assert.True(XYZ.BasisX.IsParallel(-XYZ.BasisX, false));
            Assert.False(XYZ.BasisX.IsParallel(XYZ.BasisY));
        }
    }
}
