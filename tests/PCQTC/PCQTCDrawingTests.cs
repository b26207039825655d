using System;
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
        /// <summary>The wall made and placed as PCQTCWallCommand makes it; its instance picked.</summary>
        private static Family Pick(PCQTCWallModel settings)
        {
            Family family = PCQTCWallTests.MakeWall(settings, out _);
            var instance = new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Last(i => i.Symbol.Family == family);
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
            return family;
        }

        /// <summary>Runs the command as the ribbon does, answering its save dialog; the drawing read back, or null.</summary>
        private static DxfModel Draw()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            using (SaveDialog.AnswerWith("剪力墙出图", path))
                ((ICommand)new PCQTCDrawingCommand()).Execute(null);
            if (!File.Exists(path)) return null;
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        private static double Title(DxfModel model, string text) => model.Entities.OfType<DxfText>().Single(t => t.Text == text).Position.X;

        [Fact]
        public void DrawsThePickedWallsShopDrawingToAFile()
        {
            // 2400 long, the 1200 × 1300 window 200 from the left end
            Pick(new PCQTCWallModel { WallName = "T1", WallLength = 2400, WindowWidth = 1200, WindowHeight = 1300, WindowDistanceToLeft = 200 });

            DxfModel model = Draw();

            Assert.Contains(model.Entities.OfType<DxfWipeout>(), w => w.Layer.Name == XBConfig.PCBoundary);
            // the window 200 from the left of the inner view (its title mid-length), and from the
            // right of the back view, which shows the wall from behind
            var windows = model.Entities.OfType<DxfLwPolyline>().Where(p => p.Layer.Name == XBConfig.PCBoundary && p.Closed && p.Vertices.Count == 4
                && p.Vertices.Max(v => v.Position.X) - p.Vertices.Min(v => v.Position.X) == 1200
                && p.Vertices.Max(v => v.Position.Y) - p.Vertices.Min(v => v.Position.Y) == 1300).Select(p => p.Vertices.Min(v => v.Position.X)).ToList();
            Assert.Contains(Title(model, "内视图") - 1200 + 200, windows);
            Assert.Contains(Title(model, "外观图") + 1200 - 200 - 1200, windows);
            var inserts = model.Entities.OfType<DxfInsert>().ToList();
            Assert.Contains(inserts, i => i.Layer.Name == "PC 护角筋" && i.Block.Name.StartsWith("护角筋"));
            Assert.Contains(inserts, i => i.Layer.Name == "PC 钢筋放样" && i.Block.Name.StartsWith("窗边箍筋"));
            // the inner view's dimensions (across or up): the window and the wall either side of it
            var dims = model.Entities.OfType<DxfDimension>().Where(d => d.Layer.Name == XBConfig.PCDim)
                .Select(d => Math.Abs(d.ExtensionLine2StartPoint.X - d.ExtensionLine1StartPoint.X) + Math.Abs(d.ExtensionLine2StartPoint.Y - d.ExtensionLine1StartPoint.Y)).ToList();
            Assert.Contains(200, dims);
            Assert.Contains(1000, dims);
            Assert.Contains(1300, dims);
            var texts = model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).Select(t => t.Text).ToList();
            Assert.Contains("配筋图", texts);
            Assert.Contains("D-断面图", texts);
        }

        [Fact]
        public void TheBackViewTurnsEachCornerBarByItsCornerOfTheWindow()
        {
            Pick(new PCQTCWallModel { WallName = "T2" });

            DxfModel model = Draw();

            // seen from behind, the window's lower left and upper right corners (90°) stand at the
            // lower right and upper left; the other two are turned 270°
            var bars = model.Entities.OfType<DxfInsert>().Where(i => i.Layer.Name == "PC 护角筋" && i.Block.Name.EndsWith("-OutFront")).ToList();
            Assert.Equal(4, bars.Count);
            double midX = bars.Average(b => b.InsertionPoint.X), midY = bars.Average(b => b.InsertionPoint.Y);
            Assert.All(bars, b => Assert.Equal((b.InsertionPoint.Y < midY) == (b.InsertionPoint.X > midX) ? 90 : 270, Math.Round(b.Rotation * 180 / Math.PI)));
        }

        [Fact]
        public void AnInstanceOfAFamilyNotNamedAsAnInfillWallWithAWindowIsNotPicked()
        {
            Family family = Pick(new PCQTCWallModel { WallName = "T3" });
            family.Name = "Q-T3";

            Assert.Null(Draw());
        }

        [Fact]
        public void TheSectionsDrawEachWindowEdgeBarAtItsOwnPlace()
        {
            Pick(new PCQTCWallModel { WallName = "T4" });

            DxfModel model = Draw();

            // sections A and C each cut one bar by each face
            var bars = model.Entities.OfType<DxfInsert>().Where(i => i.Block.Name.StartsWith("窗边竖向筋") && i.Block.Name.EndsWith("-Side")).ToList();
            Assert.Equal(4, bars.Count);
            Assert.Equal(4, bars.Select(b => (b.InsertionPoint.X, b.InsertionPoint.Y)).Distinct().Count());
        }
    }
}
