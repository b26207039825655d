using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.App.PCQT.PCQTWallFamily;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using solraLor.XB.App.Properties;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCQT
{
    public class PCQTWallTests
    {
        /// <summary>
        /// Runs the command as the ribbon does (under Mono it stops at Invoke, which names the
        /// window's view model, a WPF type; the add-in's external event keeps the failure), then the
        /// work after the window (CreatePCQTWall) with the settings the window hands back, on a
        /// family document made from the template as Invoke makes it. The connection bars are left
        /// out: they read that view model.
        /// </summary>
        internal static (Document familyDoc, PCQTWall wall) Model(PCQTWallModel settings)
        {
            Host.Start();
            var command = new PCQTWallCommand();
            ((ICommand)command).Execute(null);
            settings.IsSetConnectRebar = false;
            Document familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + command.RevitVersion, "公制常规模型.rft"));
            typeof(PCQTWallCommand).GetMethod("CreatePCQTWall", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, new object[] { familyDoc, settings });
            return (familyDoc, All<Family>(Host.Document).Last().GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData"));
        }

        private static List<T> All<T>(Document document) => new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();

        private static int Placed(Document document, string symbol) => All<FamilyInstance>(document).Count(i => i.Symbol.Name == symbol);

        [Fact]
        public void ModelsTheWallWithItsBeamSideBlocksAndRebarStoresItAndKeepsTheSettings()
        {
            var settings = new PCQTWallModel { LeftSideLength = 200, RightSideLength = 300, WallName = "Q1" };
            var (familyDoc, wall) = Model(settings);

            // the two side blocks (glass) and the wall with its beam part, 3000 long
            var extrusions = All<Extrusion>(familyDoc);
            Assert.Equal(3, extrusions.Count);
            Assert.Equal(3000, extrusions.Last().EndOffset.FeetToMm());
            Assert.Equal(2720, extrusions[1].get_Parameter(BuiltInParameter.EXTRUSION_END_PLANE).AsDouble().FeetToMm());
            // two layers: (2850 - 20 - 600 - 20 - 8 - 20) / 200 gives 1 + 10 + 1 horizontal bars,
            // (3000 - 40 - 40 - 8) / 200 gives 1 + 14 + 1 vertical bars
            Assert.Equal(24, Placed(familyDoc, "水平分布钢筋"));
            Assert.Equal(32, Placed(familyDoc, "竖直分布筋"));
            Assert.Equal(wall.URears.Count, Placed(familyDoc, "填充墙U型钢筋") + Placed(familyDoc, "梁开口箍筋"));
            Assert.Equal(4, wall.AntiShearGrooves.Count);

            Assert.Contains(wall.StraightRebars, r => r.Name == "填充墙拉筋");
            Assert.Equal(32, wall.ComplexShapeRebars.Count);
            Assert.Equal(3, wall.ComplexShapeRebars[0].RebarLines.Count);

            // the family named after the wall and placed; the settings kept under the command's key
            // for its next run
            Family family = All<Family>(Host.Document).Last();
            Assert.Equal("PCQTQ1", family.Name);
            Assert.Contains(All<FamilyInstance>(Host.Document), i => i.Symbol.Family == family);
            string guid = (string)typeof(PCQTWallCommand).GetField("strGuid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new PCQTWallCommand());
            Assert.Equal(JsonConvert.SerializeObject(settings), JsonConvert.SerializeObject(Host.Document.GetData<PCQTWallModel>(guid, nameof(PCQTWallCommand))));
        }

        [Theory]
        [InlineData(BeamLocaltionTypes.OutSide, -100, 7)]
        [InlineData(BeamLocaltionTypes.InnerSide, 0, 7)]
        [InlineData(BeamLocaltionTypes.Center, -50, 8)]
        public void TheBeamStandsOutOnTheSideItsLocationTypeNames(BeamLocaltionTypes type, int outerFace, int profileLines)
        {
            var (_, wall) = Model(new PCQTWallModel { BeamWidth = 300, BeamLocaltionType = type });

            // the wall is 200 thick from Y 0; the 300 wide beam overhangs it by 100; a beam flush
            // with one face leaves out the step on that face
            Assert.Equal(outerFace, wall.Profiles.Min(l => l.GetEndPoint(0).Y).FeetToMm());
            Assert.Equal(outerFace + 300, wall.Profiles.Max(l => l.GetEndPoint(0).Y).FeetToMm());
            Assert.Equal(profileLines, wall.Profiles.Count);
        }

        [Fact]
        public void AZeroSideLengthMakesNoSideBlockAndTheWallStartsAtZero()
        {
            var (familyDoc, wall) = Model(new PCQTWallModel { LeftSideLength = 0, RightSideLength = 300 });

            var extrusions = All<Extrusion>(familyDoc);
            Assert.Equal(2, extrusions.Count);
            Assert.Equal(0, wall.Profiles.Min(l => l.GetEndPoint(0).X));
            Assert.Equal(3000, extrusions[0].Sketch.Profile.SelectMany(a => a).Min(c => c.GetEndPoint(0).X).FeetToMm());
        }
    }
}
