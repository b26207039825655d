using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PC.Core.Enumeration;
using PC.Core.Model;
using solraLor.XB.App.PCBeam;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Import
{
    public class BatchBeamModelingTests
    {
        /// <summary>
        /// beams.txt: L1, 6000 × 300 × 600, its top on the level, precast up to 130 below the top;
        /// two bottom bars (one bent up at its end), two middle bars with sleeves, a closed and an
        /// open stirrup; at (1000, 2000), turned 90°.
        /// </summary>
        private static BatchBeamModeling Import(Level level)
        {
            var command = Importer.Click<BatchBeamModeling>(level);
            command.beamInfo = Importer.Read<ExportBeamWithRebarModel>("beams.txt");
            return command;
        }

        private static Family Make(BatchBeamModeling command, BeamWithRebarModel beam)
        {
            Importer.Call(command, "CreateSingleBeam", beam, command.viewModel);
            return new FilteredElementCollector(Host.Document).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name == beam.OriginModel.Id);
        }

        private static int Placed(Document familyDoc, string family) =>
            new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Count(i => i.Symbol.FamilyName == family);

        [Fact]
        public void ImportsEachBeamAsAFamilyWithItsRebarAndPlacesItOnTheChosenLevel()
        {
            Host.Start();
            var level = new Level(Host.Document) { Name = "二层梁" };
            BatchBeamModeling command = Import(level);

            Family family = Make(command, command.beamInfo.ShapeModels.Single());

            FamilyInstance instance = new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Family == family);
            Assert.Equal(level.Id, instance.Level.Id);
            Assert.Equal(-600, instance.LookupParameter("偏移量").AsDouble().FeetToMm());
            XYZ at = ((LocationPoint)instance.Location).Point;
            Assert.Equal(new[] { 1000, 2000 }, new[] { at.X.FeetToMm(), at.Y.FeetToMm() });
            Assert.True(instance.HandOrientation.IsAlmostEqualTo(XYZ.BasisY));

            Document doc = Host.Document.EditFamily(family);
            // the beam 470 high to the precast top, the groove cut along its top
            var forms = new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            Assert.Equal(470, forms.Single(f => f.IsSolid).EndOffset.FeetToMm());
            Assert.Single(forms, f => !f.IsSolid);
            // two bottom bars (the one bent up at its end: run, arc and leg) and two middle bars of two runs
            var sweeps = new FilteredElementCollector(doc).OfClass(typeof(Sweep)).Cast<Sweep>().ToList();
            Assert.Equal(new[] { 1, 2, 2, 3 }, sweeps.Select(s => s.Path.Count).OrderBy(n => n));
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(ModelCurve)));
            // anchor plates where bottom bars end straight, sleeves at both ends of the middle bars
            Assert.Equal(3, Placed(doc, "锚固板"));
            Assert.Equal(4, Placed(doc, "直螺纹"));
            Assert.Equal(4, Placed(doc, "圆洞"));
            Assert.Equal(2, Placed(doc, "剪力墙侧边凹槽"));
            Assert.Equal(2, Placed(doc, "u19f"));
            Assert.Equal(1, Placed(doc, "楼梯箍筋"));
            Assert.Equal(1, Placed(doc, "U型钢筋族-基于面"));
        }

        [Fact]
        public void OnlyABeamWhosePrecastTopIsShallowerThanItsTypesDepthGetsTheGroove()
        {
            Host.Start();
            BatchBeamModeling command = Import(new Level(Host.Document) { Name = "三层梁" });
            BeamWithRebarModel beam = command.beamInfo.ShapeModels.Single();
            // a self-insulated beam's depth is 120: 130 below the top is too deep
            beam.OriginModel.Id = "L2";
            beam.OriginModel.RebarModel.CurrentBeamType = BeamType.SelfInsulation;
            Document doc = Host.Document.EditFamily(Make(command, beam));

            Assert.DoesNotContain(new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>(), f => !f.IsSolid);
        }

        [Theory]
        [InlineData(25)]
        [InlineData(27)]
        public void BarsOfAnOddDiameterAreModelledToo(int diameter)
        {
            Host.Start();
            BatchBeamModeling command = Import(new Level(Host.Document) { Name = "四层梁" });
            BeamWithRebarModel beam = command.beamInfo.ShapeModels.Single();
            beam.OriginModel.Id = "L" + diameter;
            // the bars take a profile of half their diameter, 12.5 or 13.5
            foreach (var bar in beam.BottomRebars) bar.Rebar.Diameter = diameter;
            foreach (var bar in beam.MiddleRebars) bar.Rebar.Diameter = diameter;
            Document doc = Host.Document.EditFamily(Make(command, beam));

            Assert.Equal(4, new FilteredElementCollector(doc).OfClass(typeof(Sweep)).Count());
        }

        [Fact]
        public void HolesAndLiftingPointsFollowTheBeamsSize()
        {
            var command = new BatchBeamModeling();
            List<int[]> Points(string method, int length, int precastHeight) =>
                ((List<XYZ>)Importer.Call(command, method, new BeamWithRebarModel
                {
                    Length = length,
                    OriginModel = new BeamModel { BeamWidth = 300, BeamHeigh = precastHeight }
                })).Select(p => new[] { p.X.FeetToMm(), p.Z.FeetToMm() }).ToList();

            // holes 200 in from each end: one at mid-height under 350, else two, 100 (or from 500, 150) from bottom and top
            Assert.Equal(new[] { new[] { 200, 150 }, new[] { 5800, 150 } }, Points("GetS19Points", 6000, 300));
            Assert.Equal(new[] { new[] { 200, 100 }, new[] { 200, 350 }, new[] { 5800, 100 }, new[] { 5800, 350 } }, Points("GetS19Points", 6000, 450));
            Assert.Equal(new[] { new[] { 200, 150 }, new[] { 200, 450 }, new[] { 5800, 150 }, new[] { 5800, 450 } }, Points("GetS19Points", 6000, 600));
            // lifting points a fifth of the length in; past 7000 capped at 1500 and two more a quarter further in
            Assert.Equal(new[] { 1200, 4800 }, Points("GetHangPoints", 6000, 600).Select(p => p[0]));
            Assert.Equal(new[] { 1500, 3750, 7500, 5250 }, Points("GetHangPoints", 9000, 600).Select(p => p[0]));
        }
    }
}
