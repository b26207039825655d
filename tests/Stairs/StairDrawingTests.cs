/*
 * Checks the stair shop drawing and calculation sheet outputs by reading back the files they
 * write. PlaceAndPick models a stair through StairModelingTests.Model, places it at the origin and
 * selects it. DrawAndRead runs a drawing command while SaveDialog answers the given dialog title
 * with a path. It then reads the written file with DwgReader and returns the model. Tests look for
 * entities by layer, block name and text. NewPath gives each drawing its own temporary file.
 */
using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.StairModeling;
using solraLor.XB.Utilities.FamilyUtils;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Stairs
{
    public class StairDrawingTests
    {
        /// <summary>The stair modelled as StairModelingCommand models it, placed and picked.</summary>
        private static PCStair PlaceAndPick(StairModelingModel settings, string name)
        {
            // Model returns the family and its stair data; the data is returned so tests can
            // compare bars with the drawing.
            var (family, stair, _) = StairModelingTests.Model(settings, name);
            var symbol = (FamilySymbol)Host.Document.GetElement(family.GetFamilySymbolIds().First());
            FamilyInstance instance = Host.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
            instance.Name = name;
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
            return stair;
        }

        private static DxfModel DrawAndRead(ICommand command, string title, string path)
        {
            // The answer lasts only for this using block, so only this Execute gets the given
            // path.
            using (SaveDialog.AnswerWith(title, path))
                command.Execute(null);
            // Checked first, so a missing output fails with this message rather than an error from
            // the reader.
            Assert.True(File.Exists(path), "no drawing was written");
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        /// <summary>
        /// A random file name in the temp folder, with the extension the command writes.
        /// </summary>
        private static string NewPath(string extension) => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);

        [Fact]
        public void DrawsThePickedStairsShopDrawingToAFile()
        {
            PlaceAndPick(new StairModelingModel(), "LT-D1");

            DxfModel model = DrawAndRead(new StairDrawing(), "出图", NewPath(".dwg"));

            Assert.Contains(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name == XBConfig.PCBoundarySection && p.Closed);
            Assert.Contains(model.Entities.OfType<DxfInsert>(), i => i.Layer.Name == XBConfig.PCRebarX && i.Block.Name.StartsWith("楼梯1#钢筋"));
            Assert.Contains(model.Entities.OfType<DxfInsert>(), i => i.Layer.Name == "PC 纵向筋" && i.Block.Name.StartsWith("楼梯3#钢筋"));
            Assert.Contains(model.Entities.OfType<DxfDimension>(), d => d.Layer.Name == XBConfig.PCDim);
            var texts = model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).Select(t => t.Text).ToList();
            Assert.Contains("配筋图", texts);
            Assert.Contains("贯通孔1 详细图", texts);
            // every layer it names is the template's
            Assert.DoesNotContain(model.Entities, e => e.Layer.Name == "0");
        }

        [Fact]
        public void DrawsAStairWhoseEmbeddedPartsWereDeletedFromItsFamily()
        {
            Family family = StairModelingTests.Model(new StairModelingModel(), "LT-D2").family;
            Document familyDoc = Host.Document.EditFamily(family);
            using (var t = new Transaction(familyDoc, "删除埋件"))
            {
                t.Start();
                // Removes only the instances of the "S31凹-INS" family and keeps the other bars.
                familyDoc.Delete(new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .Where(i => i.Symbol.FamilyName == "S31凹-INS").Select(i => i.Id).ToList());
                t.Commit();
            }
            // The family is loaded back before an instance is placed, so the drawing reads the
            // edited family.
            familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());
            var symbol = (FamilySymbol)Host.Document.GetElement(family.GetFamilySymbolIds().First());
            FamilyInstance instance = Host.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });

            // no s31 is left on the treads, so the plan has no s31 chain, but is drawn
            DxfModel model = DrawAndRead(new StairDrawing(), "出图", NewPath(".dwg"));

            Assert.DoesNotContain(model.Entities.OfType<DxfText>(), t => t.Text == "s31(凹)");
        }

        [Fact]
        public void TheFrontView1TagPointsAtThe1BarsSlope()
        {
            StairRebar1 bar = PlaceAndPick(new StairModelingModel(), "LT-D3").Rebar1s.First();

            DxfModel model = DrawAndRead(new StairDrawing(), "出图", NewPath(".dwg"));

            // the first 1# insert is the bar in the front view; the arrow lands 30% up its slope
            Point3D at = model.Entities.OfType<DxfInsert>().First(i => i.Block.Name == bar.GetBlockName() + "-Front").InsertionPoint
                + new Vector3D(-bar.StartStraightLength - bar.SlopeHorizontalLength * 0.3, bar.SlopeVerticalLength * 0.3, 0);
            // A leader counts if its first vertex is within 1 of that point on both X and Y.
            Assert.Contains(model.Entities.OfType<DxfLeader>(), l => System.Math.Abs(l.Vertices[0].X - at.X) < 1 && System.Math.Abs(l.Vertices[0].Y - at.Y) < 1);
        }

        [Fact]
        public void TheTieTagsInBothDrawingsShowTheSchedulesGrade()
        {
            PlaceAndPick(new StairModelingModel(), "LT-D4");

            // the 6 ties every 600 are grade I, as their schedule row says
            foreach (DxfModel model in new[] { DrawAndRead(new StairDrawing(), "出图", NewPath(".dwg")), DrawAndRead(new jisuanshuDrawing(), "计算书", NewPath(".pdf")) })
            {
                var texts = model.Entities.OfType<DxfText>().Select(t => t.Text).ToList();
                // The tie text is the grade symbol, the 6 diameter and the 600 spacing; it is
                // checked in both outputs.
                Assert.Contains($"{XBConfig.I}6@600", texts);
                Assert.DoesNotContain($"{XBConfig.III}6@600", texts);
            }
        }

        [Fact]
        public void The2BarsSlopeDimensionMeetsItsEndStraight()
        {
            var bar = new StairRebar2 { StartStraightLength = 300, SlopeHorizontalLength = 400, SlopeVerticalLength = 300, EndStraightLength = 200, Diameter = 10 };

            var dims = bar.GetRebarDims(new ModelBase(), 2, out _).OfType<DxfDimension.Aligned>().ToList();

            // start straight, slope (300 up 400 along: 500) and end straight, end to end
            Assert.Equal(new Point3D(-700, 300, 0), dims[1].ExtensionLine2StartPoint);
            // The third dimension ends at the same point as the slope's, so the two meet.
            Assert.Equal(dims[1].ExtensionLine2StartPoint, dims[2].ExtensionLine2StartPoint);
        }

        [Fact]
        public void ThePickRefusesAnInstanceWithoutStairData()
        {
            Host.Start();
            // This family holds no stair data, so only the pick's filter stands between it and the
            // drawing.
            var other = new FamilyInstance(new FamilySymbol(new Family(Host.Document) { Name = "其他" }));
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { other.Id });
            string message = null;

            // a pick the filter let through would reach the drawing with no stair data and throw
            Result result = ((IExternalCommand)new StairDrawing()).Execute(new ExternalCommandData { Application = Host.Application }, ref message, new ElementSet());

            // The command has to cancel instead of failing or succeeding.
            Assert.Equal(Result.Cancelled, result);
        }

        [Fact]
        public void TheCalculationSheetHoldsTheViewsAndTheRebarSchedule()
        {
            PlaceAndPick(new StairModelingModel(), "LT-J1");

            DxfModel model = DrawAndRead(new jisuanshuDrawing(), "计算书", NewPath(".pdf"));

            var texts = model.Entities.OfType<DxfText>().ToList();
            Assert.Subset(texts.Select(t => t.Text).ToHashSet(), new[] { "配筋图", "后视图", "右视图", "俯视图", "左视图", "前视图", "仰视图" }.ToHashSet());
            // the schedule's count column, top down: 1# (9), 2# (7), 3# by length (6 of 1240 on the
            // right platform and its plate, 34 of 1160), 4# (7), ties (15), hoops right (9 + the
            // plate's) and left (9), corner bars (8), and the total
            double column = texts.Single(t => t.Text == "合计").Position.X + 2300;
            var counts = texts.Where(t => System.Math.Abs(t.Position.X - column) < 1).OrderByDescending(t => t.Position.Y).Select(t => t.Text);
            // 9 + 7 + 6 + 34 + 7 + 15 + 10 + 9 + 8 = 105; the 10 is the right side's 9 hoops plus
            // the plate's one.
            Assert.Equal(new[] { "9", "7", "6", "34", "7", "15", "10", "9", "8", "105" }, counts);
        }
    }
}
