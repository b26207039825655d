using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using solraLor.XB.App.PCF;
using solraLor.XB.App.PCF.ViewModels;
using solraLor.XB.App.PCWall;
using solraLor.XB.App.Properties;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCF
{
    public class PCFCommandTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Runs the command as the ribbon does (under Mono it stops at its window, which names WPF
        /// types), then the work after the window with the view model the window hands back, on a
        /// new family document made from the template as the command makes it.
        /// </summary>
        private static PcWall Make(PCFModel settings, out Document familyDoc)
        {
            Host.Start();
            var command = new PCFCommand();
            ((ICommand)command).Execute(null);
            var wall = new PcWall { OutSlab = new PCFOutSlab() };
            typeof(PCFCommand).GetField("_viewModel", Private).SetValue(command, new PCFViewModel { Settings = settings, PcWall = wall });
            familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + command.RevitVersion, "公制常规模型.rft"));
            typeof(PCFCommand).GetMethod("CreatePcfFamily", Private).Invoke(command, new object[] { familyDoc, wall });
            return wall;
        }

        private static List<T> All<T>(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();

        private static int Placed(Document doc, string symbol) => All<FamilyInstance>(doc).Count(i => i.Symbol.Name == symbol);

        /// <summary>The extrusion the command tagged under the key.</summary>
        private static Extrusion Tagged(Document doc, string guid, string key) =>
            All<Extrusion>(doc).Single(e => e.GetData<string>(guid, key) == e.Id.ToString());

        private static double[] Sizes(Extrusion e) => e.Sketch.Profile.Single().Select(c => c.Length.FeetToMm(2)).Select(v => (double)v).ToArray();

        [Fact]
        public void MakesAStraightPanelWithItsInsulationRebarAndGroovesAndKeepsTheSettings()
        {
            PcWall wall = Make(new PCFModel { OutSlabLength = 2400 }, out Document doc);

            // the outer leaf 2400 × 60, 2800 high; the insulation 40 in from each edge: 2720 high from 20 + 40
            Extrusion slab = Tagged(doc, Resources.SYVENIAOutSlabExtrusion, "SYVENIAOutSlabExtrusion");
            Assert.Equal(new double[] { 60, 2400, 60, 2400 }, Sizes(slab));
            Assert.Equal(2800, slab.EndOffset.FeetToMm());
            Extrusion core = Tagged(doc, Resources.SYVENIAInsulationLayerExtrusion, "SYVENIAInsulationLayerExtrusion");
            Assert.Equal(60, core.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).AsDouble().FeetToMm());
            Assert.Equal(2720, core.EndOffset.FeetToMm());
            var material = (Material)doc.GetElement(core.LookupParameter("材质").AsElementId());
            Assert.Equal("夹心保温层", material.Name);
            Assert.Equal(3, ((FillPatternElement)doc.GetElement(material.SurfacePatternId)).GetFillPattern().GetFillGrids().Count);
            // four edge seals and the two side grooves (voids)
            Assert.Equal(2 + 4, All<Extrusion>(doc).Count(e => e.IsSolid));
            Assert.Equal(2, All<Extrusion>(doc).Count(e => !e.IsSolid));
            Assert.Equal(2, wall.AntiShearGrooves.Count);

            // horizontal bars: (2800 - 2 × 35) / 200 gives 13 steps, 130 over: 15 bars; vertical:
            // (2400 - 2 × 40) / 200 gives 11 steps from the top edge's start (its right end), the last
            // two splitting 200 + 120
            Assert.Equal(15, Placed(doc, "PCF水平分布筋"));
            var xs = wall.StraightRebars.Where(r => r.Name == "夹心保温竖直分布筋").Select(r => r.Center.X.FeetToMm(2)).OrderByDescending(x => x).ToList();
            Assert.Equal(Enumerable.Repeat(200, 10).Concat(new[] { 160, 160 }), xs.Skip(1).Select((x, i) => xs[i] - x));
            Assert.Equal(13, Placed(doc, "夹心保温竖直分布筋"));
            // trusses every 600 from 300: at 300, 900, 1500 and 2100
            Assert.Equal(4, Placed(doc, "参数化桁架筋"));

            Assert.Equal(2400, Host.Document.GetData<PCFModel>("1B12BD37-D34C-42BE-91FC-A4A76AF1BD3A", nameof(PCFCommand)).OutSlabLength);
        }

        [Fact]
        public void TheSideGroovesCutUpToTheTopOfTheLeafAboveItsBottomOffset()
        {
            Make(new PCFModel(), out Document doc);

            // the leaf stands 20 above the level and is 2800 high; the grooves are cut from the level
            Assert.All(All<Extrusion>(doc).Where(e => !e.IsSolid), e => Assert.Equal(20 + 2800, e.EndOffset.FeetToMm()));
        }

        [Fact]
        public void HorizontalBarsEndAtTheTopOfTheSpanWhereTheSpacingDividesItExactly()
        {
            PcWall wall = Make(new PCFModel { OutSlabLength = 3000, OutSlabHeight = 2900, IsSetTopRabbet = true }, out Document doc);

            // 2900 less 35 at each end and the 30 rabbet is 14 spacings of 200: 15 bars from 20 + 35 up to 2855
            var zs = wall.StraightRebars.Where(r => r.Name == "夹心保温水平分布筋").Select(r => r.Center.Z.FeetToMm(2)).ToList();
            Assert.Equal(15, Placed(doc, "PCF水平分布筋"));
            Assert.Equal(new[] { 55, 2855 }, new[] { zs.Min(), zs.Max() });
        }

        [Fact]
        public void ACornerPanelTurnsAReturnAtBothEndsWithBarsATrussAndTheGrooveOnEach()
        {
            PcWall wall = Make(new PCFModel { IsSetCornerEdge = true, CornerTy = CornerType.Both }, out Document doc);

            // returns 200 long (down to y -100) and 60 thick at both ends of the 2000 leaf
            Assert.Equal(8, wall.OutSlab.Profiles.Count);
            var ends = wall.OutSlab.Profiles.Select(l => l.GetEndPoint(0)).Where(p => p.Y.FeetToMm() == -100).Select(p => p.X.FeetToMm()).OrderBy(x => x);
            Assert.Equal(new[] { -200, -140, 1740, 1800 }, ends);
            Assert.Equal(3 * 15, Placed(doc, "PCF水平分布筋"));
            Assert.Equal(3 + 2, Placed(doc, "参数化桁架筋"));
            // the grooves stand on the returns' ends, 20 in
            Assert.Equal(new[] { -180, 1780 }, wall.AntiShearGrooves.Select(g => g.Location.X.FeetToMm()).OrderBy(x => x));
            Assert.All(wall.AntiShearGrooves, g => Assert.Equal(-100, g.Location.Y.FeetToMm()));
        }

        [Fact]
        public void AReturnsVerticalBarsRunToItsEndAndTheTopsStopAtTheLeafsEnd()
        {
            // 670 returns: 536 less the first step of 200 leaves 336, split in two
            PcWall wall = Make(new PCFModel { IsSetCornerEdge = true, CornerTy = CornerType.Both, LeftCornerLength = 670, RightCornerLength = 670 }, out _);
            var ys = wall.StraightRebars.Where(r => r.Name == "夹心保温竖直分布筋" && r.Center.X.FeetToMm(2) == -196).Select(r => r.Center.Y.FeetToMm(2));
            Assert.Equal(new[] { -104, -304, -417, -530 }, ys);

            // a 2080 leaf: 2000 between the ends' 40 is 10 spacings of 200, the last bar 40 in from the leaf's left end
            wall = Make(new PCFModel { OutSlabLength = 2080 }, out _);
            var xs = wall.StraightRebars.Where(r => r.Name == "夹心保温竖直分布筋").Select(r => r.Center.X.FeetToMm(2)).ToList();
            Assert.Equal(11, xs.Count);
            Assert.Equal(-160, xs.Min());
        }

        [Fact]
        public void AnEdgeSwitchedOffLeavesTheInsulationToTheLeafsEnd()
        {
            Make(new PCFModel { IsSetLeftEdge = false, IsSetTopEdge = false }, out Document doc);

            // the leaf runs from -200; the right edge's 40 still holds the insulation back from 1800,
            // and the bottom's 40 from the foot of the 2800 leaf, up to its top
            Extrusion core = Tagged(doc, Resources.SYVENIAInsulationLayerExtrusion, "SYVENIAInsulationLayerExtrusion");
            var xs = core.Sketch.Profile.Single().Select(c => c.GetEndPoint(0).X.FeetToMm(2));
            Assert.Equal(new[] { -200, 1760 }, new[] { xs.Min(), xs.Max() });
            Assert.Equal(2760, core.EndOffset.FeetToMm());
        }

        [Theory]
        [InlineData(CornerType.Left, -200, new[] { 2000, 200 })]
        [InlineData(CornerType.Right, 1800, new[] { 200, 2000 })]
        public void AOneEndedCornerTurnsItsReturnAndRunsItsRabbetsOnlyAtThatEnd(CornerType corner, int returnX, int[] rabbetPath)
        {
            PcWall wall = Make(new PCFModel { IsSetCornerEdge = true, CornerTy = corner, IsSetTopRabbet = true, IsSetBottomRabbet = true }, out Document doc);

            Assert.Contains(wall.OutSlab.Profiles, l => l.GetEndPoint(0).X.FeetToMm() == returnX && l.GetEndPoint(0).Y.FeetToMm() == -100);
            Assert.DoesNotContain(wall.OutSlab.Profiles, l => l.GetEndPoint(0).X.FeetToMm() == 1600 - returnX && l.GetEndPoint(0).Y.FeetToMm() == -100);
            Assert.Equal(2 * 15, Placed(doc, "PCF水平分布筋"));
            Assert.Equal(3 + 1, Placed(doc, "参数化桁架筋"));
            // the top rabbet cuts (a void), the bottom one stands out (a solid), both along the top edge and the return
            var sweeps = All<Sweep>(doc);
            Assert.Equal(new[] { false, true }, sweeps.Select(s => s.IsSolid));
            Assert.All(sweeps, s => Assert.Equal(rabbetPath, s.Path.Select(c => c.Length.FeetToMm())));
        }

        [Fact]
        public void ConnectorsRiseEvery1000UpTheSidesAndStand500InAlongTopAndBottomOnTheReferenceLevel()
        {
            Make(new PCFModel { IsSetTopU42 = true, IsSetBottomU42 = true, IsSetLeftU42 = true, IsSetRightU42 = true }, out Document doc);

            var u42 = All<FamilyInstance>(doc).Where(i => i.Symbol.Family.Name == "U42").Select(i => ((LocationPoint)i.Location).Point).ToList();
            // sides: 80 in from each end, 230 above the 20 offset and then every 1000 below 2800
            Assert.Equal(new[] { 250, 1250, 2250 }, u42.Where(p => p.X.FeetToMm() == -120).Select(p => p.Z.FeetToMm()));
            Assert.Equal(new[] { 250, 1250, 2250 }, u42.Where(p => p.X.FeetToMm() == 1720).Select(p => p.Z.FeetToMm()));
            // top and bottom: 500 in from each end of the 2000 leaf, 80 in from its faces
            Assert.Equal(new[] { 100, 100, 2740, 2740 }, u42.Where(p => p.Y.FeetToMm() == 100).Select(p => p.Z.FeetToMm()).OrderBy(z => z));
            Assert.Equal(new[] { 300, 1300 }, u42.Where(p => p.Y.FeetToMm() == 100).Select(p => p.X.FeetToMm()).Distinct().OrderBy(x => x));
            // with the edges sealed each connector cuts a 130 block of insulation out and fills it
            Assert.Equal(10, All<Extrusion>(doc).Count(e => e.IsSolid && e.EndOffset.FeetToMm() == 130));
            Assert.Equal(10, All<Extrusion>(doc).Count(e => !e.IsSolid && e.EndOffset.FeetToMm() == 130));
            ElementId level = All<Level>(doc).Single(l => l.Name == "参照标高").Id;
            Assert.All(All<FamilyInstance>(doc).Where(i => i.Symbol.Family.Name == "U42"), i => Assert.Equal(level, i.LookupParameter("明细表标高").AsElementId()));
        }
    }
}
