/*
 * Checks the shop-drawing command for precast infill walls. Each drawing test models a wall with
 * PCQTWallTests.Model and loads it into the host project as a family with its wall data stored on
 * it. It then places and selects one instance, runs PCQTDrawingCommand with its save dialog
 * answered by a temp path, and reads the written DWG back to check boundaries, blocks, dimensions
 * and texts. One test instead calls the wall's groove detail method directly and compares its
 * dimensions with the groove's own sizes.
 */
using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCQT.PCQTWallDrawing;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCQT
{
    public class PCQTDrawingTests
    {
        /// <summary>The wall modelled as PCQTWallCommand models it, loaded, stored and placed as a precast infill wall.</summary>
        private static void PlaceAndPick(PCQTWallModel settings, string name, params Sleeve[] sleeves)
        {
            var (familyDoc, wall) = PCQTWallTests.Model(settings);
            // Sleeves join the wall data before it is stored on the family, so the drawing can
            // list them.
            wall.Sleeves.AddRange(sleeves);
            familyDoc.Title = name;
            Family family = familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());
            family.SetData(Resources.PCQTWallGuid, "PCQTWallData", wall);
            // The parameter is added to the family and then set on the instance, marking it as a
            // precast infill wall.
            family.ParameterNames.Add("承载预制构件");
            var symbol = (FamilySymbol)Host.Document.GetElement(family.GetFamilySymbolIds().First());
            FamilyInstance instance = Host.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
            instance.Name = name;
            instance.LookupParameter("承载预制构件").Set("预制填充墙");
            // The instance is selected last, once it is fully set up.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
        }

        private static DxfModel DrawAndRead()
        {
            // A random file name keeps each test's drawing apart in the shared temp folder.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            // While the using block lasts, the save dialog with this title is answered with the
            // path, and the command runs inside it.
            using (SaveDialog.AnswerWith("剪力墙出图", path))
                ((ICommand)new PCQTDrawingCommand()).Execute(null);
            Assert.True(File.Exists(path), "no drawing was written");
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        [Fact]
        public void DrawsThePickedWallsShopDrawingToAFile()
        {
            PlaceAndPick(new PCQTWallModel { LeftSideLength = 200, RightSideLength = 300 }, "PCQT-1");

            DxfModel model = DrawAndRead();

            Assert.Contains(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name == XBConfig.PCBoundary && p.Closed);
            Assert.Contains(model.Entities.OfType<DxfInsert>(), i => i.Block.Name.Contains("水平分布钢筋"));
            Assert.Contains(model.Entities.OfType<DxfDimension>(), d => d.Layer.Name == XBConfig.PCDim);
            var texts = model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).Select(t => t.Text).ToList();
            Assert.Contains("内侧视图", texts);
            Assert.Contains("A-断面图", texts);
            // No sleeves were given, so the sleeve text is absent.
            Assert.DoesNotContain("螺纹盲孔", texts);
        }

        [Fact]
        public void TheLeftViewStandsLeftOfTheRightViewByTwoGapsTheLengthAndTheWidth()
        {
            PlaceAndPick(new PCQTWallModel { WallWidth = 250 }, "PCQT-2");

            DxfModel model = DrawAndRead();

            // right view, back view 1200 + width to its left, left view 1200 + length + width further
            double Title(string text) => model.Entities.OfType<DxfText>().Single(t => t.Text == text).Position.X;
            // The titles are 1200 + 250 + 1200 + 3000 + 250 = 5900 apart less 250, so the left
            // view's title stands 5650 left of the right view's.
            Assert.Equal(-(1200 + 250 + 1200 + 3000 + 250) + 250, Title("左视图") - Title("右视图"));
        }

        [Fact]
        public void RebarGroupsAreMarkedInOrderFromOne()
        {
            PlaceAndPick(new PCQTWallModel(), "PCQT-3");

            DxfModel model = DrawAndRead();

            // Mark blocks are named "NumHeader-" plus a number. Distinct drops a mark used more
            // than once before the numbers are sorted.
            var marks = model.Entities.OfType<DxfInsert>().Select(i => i.Block.Name).Where(n => n.StartsWith("NumHeader-"))
                .Select(n => int.Parse(n.Substring("NumHeader-".Length))).Distinct().OrderBy(n => n).ToList();
            Assert.True(marks.Count > 2, string.Join(",", marks));
            // The marks run 1, 2, 3 … with no gap.
            Assert.Equal(Enumerable.Range(1, marks.Count), marks);
        }

        [Fact]
        public void TheBeamGrooveDetailDimensionsTheSlopesOfTheGrooveItDraws()
        {
            var (_, wall) = PCQTWallTests.Model(new PCQTWallModel());
            AntiShearGroove groove = wall.AntiShearGrooves.First(g => g.Name == "填充墙梁剪力槽");

            // the detail is drawn 4:1; across the groove: margin, slope, bottom, slope, margin
            var widths = wall.GetPartA_Details(new ModelBase()).OfType<DxfDimension.Aligned>()
                .Where(d => d.ExtensionLine1StartPoint.Y == d.ExtensionLine2StartPoint.Y)
                .Select(d => (d.ExtensionLine2StartPoint.X - d.ExtensionLine1StartPoint.X) / 4);
            // The margin is the beam width left over on each side of the groove's outer width.
            double margin = (wall.BeamWidth - groove.ExternalWidth) / 2d;
            // The five widths must appear in this order within the joined list of widths.
            Assert.Contains(string.Join(",", margin, groove.SlopeWidth, groove.ExternalWidth - 2 * groove.SlopeWidth, groove.SlopeWidth, margin), string.Join(",", widths));
        }

        [Fact]
        public void TheMaterialListHasARowForTheSleeves()
        {
            // Gives a sleeve location at x millimetres along the wall, with y and z set to 0.1 ft.
            XYZ At(double x) => new XYZ(x.MmToFeet(), 0.1, 0.1);
            PlaceAndPick(new PCQTWallModel(), "PCQT-4",
                new Sleeve { Name = "螺纹盲孔", Location = At(300), HostfaceNormal = -XYZ.BasisY, L1 = 50, OuterDiameter = 50, InnerDiameter = 50, L3 = 245, Height = 260, D2 = 50 },
                new Sleeve { Name = "螺纹盲孔", Location = At(2700), HostfaceNormal = -XYZ.BasisY, L1 = 50, OuterDiameter = 50, InnerDiameter = 50, L3 = 245, Height = 260, D2 = 50 });

            DxfModel model = DrawAndRead();

            // the description and the code (the first sleeve's name), and the count on the same row
            var row = model.Entities.OfType<DxfText>().Where(t => t.Text == "螺纹盲孔" && t.Layer.Name == XBConfig.PCText).ToList();
            // Both sleeves share a name, so the list has one row, and the name is written twice on
            // it.
            Assert.Equal(2, row.Count);
            Assert.Equal(row[0].Position.Y, row[1].Position.Y);
            // The count 2 stands on the same Y as the row's name.
            Assert.Contains(model.Entities.OfType<DxfText>(), t => t.Text == "2" && t.Position.Y == row[0].Position.Y);
        }
    }
}
