using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCQT.PCQTWallDrawing;
using solraLor.XB.App.PCQT.PCQTWallFamily.ViewModels;
using solraLor.XB.App.Properties;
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
        private static PCQTWall PlaceAndPick(PCQTWallModel settings, string name)
        {
            var (familyDoc, wall) = PCQTWallTests.Model(settings);
            familyDoc.Title = name;
            Family family = familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());
            family.SetData(Resources.PCQTWallGuid, "PCQTWallData", wall);
            family.ParameterNames.Add("承载预制构件");
            var symbol = (FamilySymbol)Host.Document.GetElement(family.GetFamilySymbolIds().First());
            FamilyInstance instance = Host.Document.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
            instance.Name = name;
            instance.LookupParameter("承载预制构件").Set("预制填充墙");
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
            return wall;
        }

        private static DxfModel DrawAndRead()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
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
        }
    }
}
