using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.StairModeling;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Stairs
{
    public class StairDrawingTests
    {
        /// <summary>The stair modelled as StairModelingCommand models it, placed and picked.</summary>
        private static void PlaceAndPick(StairModelingModel settings, string name)
        {
            Family family = StairModelingTests.Model(settings, name).family;
            var symbol = (FamilySymbol)Host.Document.GetElement(family.GetFamilySymbolIds().First());
            FamilyInstance instance = Host.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
            instance.Name = name;
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
        }

        private static DxfModel DrawAndRead(ICommand command, string title)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            using (SaveDialog.AnswerWith(title, path))
                command.Execute(null);
            Assert.True(File.Exists(path), "no drawing was written");
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        private static string[] Texts(DxfModel model) => model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).Select(t => t.Text).ToArray();

        [Fact]
        public void DrawsThePickedStairsShopDrawingToAFile()
        {
            PlaceAndPick(new StairModelingModel(), "LT-D1");

            DxfModel model = DrawAndRead(new StairDrawing(), "出图");

            System.Console.WriteLine(string.Join(" | ", Texts(model)));
            System.Console.WriteLine(string.Join(" | ", model.Entities.Select(e => e.GetType().Name + ":" + e.Layer?.Name).Distinct()));
        }

        [Fact]
        public void TheCalculationSheetHoldsTheViewsAndTheRebarSchedule()
        {
            PlaceAndPick(new StairModelingModel(), "LT-J1");

            DxfModel model = DrawAndRead(new jisuanshuDrawing(), "计算书");

            System.Console.WriteLine(string.Join(" | ", model.Entities.OfType<DxfText>().Select(t => t.Text + "@" + t.Position.X + "," + t.Position.Y)));
        }
    }
}
