using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCQTC.PCQTCDrawing;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCQTC
{
    public class PCQTCDrawingTests
    {
        /// <summary>The wall made and placed as PCQTCWallCommand makes it, its instance picked, drawn and read back.</summary>
        private static DxfModel Draw(PCQTCWallModel settings)
        {
            Family family = PCQTCWallTests.MakeWall(settings, out _);
            var instance = new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Last(i => i.Symbol.Family == family);
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            using (SaveDialog.AnswerWith("剪力墙出图", path))
                ((ICommand)new PCQTCDrawingCommand()).Execute(null);
            Assert.True(File.Exists(path), "no drawing was written");
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        [Fact]
        public void DrawsThePickedWallsShopDrawingToAFile()
        {
            DxfModel model = Draw(new PCQTCWallModel { WallName = "D1", WallLength = 2400, WindowDistanceToLeft = 400 });

            Assert.Contains(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name == XBConfig.PCBoundary && p.Closed);
        }
    }
}
