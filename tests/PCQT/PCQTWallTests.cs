using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCQT.PCQTWallFamily;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using solraLor.XB.App.Properties;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCQT
{
    public class PCQTWallTests
    {
        private static object Call(PCQTWallCommand command, string name, params object[] args) =>
            typeof(PCQTWallCommand).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(command, args);

        /// <summary>
        /// What PCQTWallCommand does once its window hands back the settings: the family document,
        /// the wall's forms, rebar and grooves made in it, in the command's order. The connection bars
        /// are left out: they read the window's view model, whose type can't load under Mono (it
        /// holds WPF fields).
        /// </summary>
        internal static (Document familyDoc, PCQTWall wall) Model(PCQTWallModel settings)
        {
            Host.Start();
            var command = new PCQTWallCommand { RevitVersion = "2020" };
            foreach (var field in new[] { "_pcqtDataModel", "_horizontal_U_Rebar_Positions", "_vertical_U_Rebar_Positions" })
                typeof(PCQTWallCommand).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(command, field == "_pcqtDataModel" ? (object)settings : new List<XYZ>());
            Document familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + "2020", "公制常规模型.rft"));
            var wall = new PCQTWall
            {
                Length = settings.WallLength, Width = settings.WallWidth, TotalHeight = settings.TotalHeight, LevelHeight = settings.LevelHeight,
                BottomOffset = settings.BottomOffset, ProtectiveLayerThickness = settings.ProtectionThickness, SeismicRating = settings.SeismicRating,
                BeamWidth = settings.BeamWidth, BeamHeight = settings.BeamHeight, LeftSideLength = settings.LeftSideLength, RightSideLength = settings.RightSideLength
            };
            Family Load(string name) => familyDoc.GetFamily(name, command.FamilyPath + "2020");
            if (settings.LeftSideLength > 0) Call(command, "CreateLeftWallExtrusion", familyDoc, wall);
            if (settings.RightSideLength > 0) Call(command, "CreateRightWallExtrusion", familyDoc, wall);
            var faces = ((Element)Call(command, "CreateMainWallExtrusion", familyDoc, wall)).GetFaces().ToList();
            PlanarFace left = faces.GetFace(XYZ.BasisX), right = faces.GetFace(-XYZ.BasisX), inner = faces.GetFace(XYZ.BasisY),
                top = faces.GetFace(XYZ.BasisZ), outer = faces.GetFace(-XYZ.BasisY);
            Call(command, "CreateHorizontalRebars", familyDoc, inner, Load("PC筋族"), wall);
            Call(command, "CreateVerticalRebars", familyDoc, inner, outer, Load("填充墙竖直钢筋"), wall);
            Call(command, "CreateHorizontal_U_Rebars", familyDoc, top, Load("U型钢筋族-基于面"), wall);
            Call(command, "CreateVertical_Left_U_Rebars", familyDoc, left, Load("U型钢筋族-基于面"), wall);
            Call(command, "CreateVertical_Right_U_Rebars", familyDoc, right, Load("U型钢筋族-基于面"), wall);
            Call(command, "CreateBeamStirrupBars", familyDoc, top, right, Load("U型钢筋族-基于面"), Load("楼梯箍筋"), wall);
            Call(command, "CreateWallPullRebars", familyDoc, top, Load("PC筋族"), wall);
            Call(command, "CreateWallGroove", familyDoc, left, right, Load("剪力墙侧边凹槽"), wall, new List<FamilyInstance>());
            Call(command, "CreateBeamGroove", familyDoc, left, right, Load("剪力墙侧边凹槽"), wall, new List<FamilyInstance>());
            return (familyDoc, wall);
        }

        private static List<T> All<T>(Document document) => new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();

        private static int Placed(Document document, string symbol) => All<FamilyInstance>(document).Count(i => i.Symbol.Name == symbol);

        [Fact]
        public void ModelsTheWallWithItsBeamSideBlocksAndRebarAndStoresIt()
        {
            var (familyDoc, wall) = Model(new PCQTWallModel { LeftSideLength = 200, RightSideLength = 300 });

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

            Family family = familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());
            family.SetData(Resources.PCQTWallGuid, "PCQTWallData", wall);
            PCQTWall stored = family.GetData<PCQTWall>(Resources.PCQTWallGuid, "PCQTWallData");
            Assert.Equal(wall.StraightRebars.Count, stored.StraightRebars.Count);
            Assert.Contains(stored.StraightRebars, r => r.Name == "填充墙拉筋");
            Assert.Equal(32, stored.ComplexShapeRebars.Count);
            Assert.Equal(3, stored.ComplexShapeRebars[0].RebarLines.Count);
            Assert.True(stored.Profiles.Zip(wall.Profiles, (a, b) => a.GetEndPoint(0).IsAlmostEqualTo(b.GetEndPoint(0))).All(x => x));
            Assert.True(stored.URears[0].Location.IsAlmostEqualTo(wall.URears[0].Location));
        }

        [Fact]
        public void TheSettingsKeptOnTheDocumentComeBackUnderTheCommandsKey()
        {
            Host.Start();
            var command = new PCQTWallCommand();
            string guid = (string)typeof(PCQTWallCommand).GetField("strGuid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
            var kept = new PCQTWallModel { WallLength = 2400, WallName = "Q1", BeamLocaltionType = BeamLocaltionTypes.OutSide, RabbetCategory = RabbetCategory.Groove };

            Assert.True(Host.Document.SetData(guid, nameof(PCQTWallCommand), kept));
            PCQTWallModel read = Host.Document.GetData<PCQTWallModel>(guid, nameof(PCQTWallCommand));

            Assert.Equal(JsonConvert.SerializeObject(kept), JsonConvert.SerializeObject(read));
            Assert.Null(new Document().GetData<PCQTWallModel>(guid, nameof(PCQTWallCommand)));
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
