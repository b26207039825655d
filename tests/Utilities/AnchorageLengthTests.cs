/*
 * Checks the anchorage-length lookups in AnchorageLengthUtils, which are expected to return a
 * multiplier of the bar diameter chosen by concrete grade, steel name and diameter, or zero when a
 * grade or steel name is unknown; the seismic lookup also takes a seismic grade name.
 */
using solraLor.XB.DB;
using solraLor.XB.Utilities.CommonUtils;
using Xunit;

namespace XB.Tests.Utilities
{
    public class AnchorageLengthTests
    {
        [Fact]
        public void LaTakesTheMultiplierByDiameterAndSteelName()
        {
            Assert.Equal(35 * 25, AnchorageLengthUtils.GetRebarOfLa("C30", "HRB400", 25));
            // The same grades give 39 diameters at 28 mm against 35 at 25 mm, so the multiplier
            // depends on diameter: 39 × 28 = 1092.
            Assert.Equal(39 * 28, AnchorageLengthUtils.GetRebarOfLa("C30", "HRB400", 28));
            Assert.Equal(30 * 12, AnchorageLengthUtils.GetRebarOfLa("C30", "A", 12));
            // the remainder-heat-treated 400 bar reads the 400 row
            Assert.Equal(35 * 25, AnchorageLengthUtils.GetRebarOfLa("C30", "RRB400", 25));
        }

        [Fact]
        public void LaOfThickHrb400BarsInC55Is29Diameters()
        {
            Assert.Equal(29 * 28, AnchorageLengthUtils.GetRebarOfLa("C55", "HRB400", 28));
        }

        [Fact]
        public void UnknownGradesGiveZero()
        {
            Assert.Equal(0, AnchorageLengthUtils.GetRebarOfLa("C99", "HRB400", 20));
            // An unknown steel name also gives zero.
            Assert.Equal(0, AnchorageLengthUtils.GetRebarOfLab("C30", "Q235", 20));
        }

        [Fact]
        public void SeismicLengthsSplitByGrade()
        {
            // The seismic grade is passed as the enum member's name string.
            int gradeOne = AnchorageLengthUtils.GetRebarOfLabe(SeismicRating.SeismicGrade1.ToString(), "C30", "HRB400", 20);
            int gradeThree = AnchorageLengthUtils.GetRebarOfLabe(SeismicRating.SeismicGrade3.ToString(), "C30", "HRB400", 20);
            Assert.Equal(40 * 20, gradeOne);
            Assert.Equal(37 * 20, gradeThree);
        }
    }
}
