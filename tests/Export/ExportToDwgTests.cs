using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using solraLor.XB.App.Export;
using solraLor.XB.App.PCBatchFloor;
using solraLor.XB.App.PCLevel;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using XB.Tests.Import;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Export
{
    public class ExportToDwgTests
    {
        private static XYZ Mm(double x, double y) => new XYZ(x.MmToFeet(), y.MmToFeet(), 0);

        private static ModelCurve Curve(Curve curve, string category, Level level)
        {
            var plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero);
            ModelCurve line = Host.Document.Create.NewModelCurve(curve, SketchPlane.Create(Host.Document, plane));
            line.Category = new Category { Name = category };
            line.LevelId = level.Id;
            return line;
        }

        /// <summary>
        /// Clicks the command as the ribbon does; under Mono it stops at the level window (WPF), so
        /// the work after the window is run with the level chosen there, the save dialog answered
        /// (and the export settings given, where a test changes one).
        /// </summary>
        private static Result Export(Level level, string path, SettingsViewModel settings = null)
        {
            Host.Start();
            var command = new ExportToDwg();
            ((ICommand)command).Execute(null);
            command.viewModel = new LevelViewModel { SelectedLevelId = level.Id.IntegerValue, IsConfirm = true };
            command.settings = settings ?? command.settings;
            MethodInfo work = typeof(ExportToDwg).GetMethod("ExportLevelViews", BindingFlags.NonPublic | BindingFlags.Instance);
            using (SaveDialog.AnswerWith("DWG导出", path))
                return (Result)work.Invoke(command, null);
        }

        [Fact]
        public void ExportsTheLevelsViewsAndCleansTheDrawingUp()
        {
            Host.Start();
            var level = new Level(Host.Document) { Name = "F1" };
            var view = new View(Host.Document) { Name = "F1 平面", LevelId = level.Id };
            // two grid lines in a row, two half circles and a quarter arc of furniture, a door
            Curve(Line.CreateBound(Mm(0, 0), Mm(1000, 0)), "轴网", level);
            Curve(Line.CreateBound(Mm(1000, 0), Mm(3000, 0)), "轴网", level);
            var plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, Mm(5000, 0));
            Curve(Arc.Create(plane, 500.0.MmToFeet(), 0, Math.PI), "家具", level);
            Curve(Arc.Create(plane, 500.0.MmToFeet(), Math.PI, 2 * Math.PI), "家具", level);
            Curve(Arc.Create(Plane.CreateByNormalAndOrigin(XYZ.BasisZ, Mm(8000, 0)), 500.0.MmToFeet(), 0, Math.PI / 2), "家具", level);
            var doors = new Category { Name = "门" };
            var family = new Family(Host.Document) { Name = "单扇门", FamilyCategory = doors };
            FamilyInstance door = Host.Document.Create.NewFamilyInstance(Mm(2000, 1000), new FamilySymbol(family) { Name = "M1" }, level, StructuralType.NonStructural);
            door.Category = doors;
            // a water pipe, a supply air duct, a cable tray and a text
            var water = new PipingSystemType(Host.Document) { Name = "P-给水" };
            Pipe.Create(Host.Document, water.Id, new PipeType(Host.Document).Id, level.Id, Mm(0, 2000), Mm(3000, 2000)).Category = new Category { Name = "管道" };
            var supply = new MechanicalSystemType(Host.Document) { Name = "送风" };
            Duct.Create(Host.Document, supply.Id, new DuctType(Host.Document).Id, level.Id, Mm(0, 3000), Mm(3000, 3000)).Category = new Category { Name = "风管" };
            var tray = new CableTrayType(Host.Document) { Name = "普通电缆桥架" };
            CableTray.Create(Host.Document, tray.Id, Mm(0, 4000), Mm(3000, 4000), level.Id).Category = new Category { Name = "电缆桥架" };
            TextNote.Create(Host.Document, view.Id, Mm(0, 5000), "管道φ100", new TextNoteType(Host.Document) { Name = "宋体 3.5mm" }.Id);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");

            Assert.Equal(Result.Succeeded, Export(level, path, new SettingsViewModel { IsDoteLayerOff = true }));

            DxfModel model;
            using (var file = File.OpenRead(path))
                model = new DwgReader(file).Read();
            // each category's layer is mapped by the settings (通用 takes no prefix, 建筑 "A-"), the
            // pipe, duct and tray by their systems and types in the first naming rule, the old ones purged
            Assert.Equal(new[] { "0", "A-家具", "A-门", "DOTE", "H-送风-风管", "P-给水-管道", "QD-普通电缆桥架-边线" }, model.Layers.Select(l => l.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal(new short[] { 3, 4, 6 }, new[] { "P-给水-管道", "H-送风-风管", "QD-普通电缆桥架-边线" }.Select(n => model.GetLayerWithName(n).Color.ColorIndex));
            Assert.Equal(1, model.GetLayerWithName("DOTE").Color.ColorIndex);
            Assert.False(model.GetLayerWithName("DOTE").Enabled);
            // the grid lines merged into one, drawn as a polyline, as are the pipe, duct and tray
            DxfLwPolyline grid = Assert.Single(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name == "DOTE");
            Assert.Equal(new[] { 0.0, 3000.0 }, grid.Vertices.Select(v => Math.Round(v.X, 6)).OrderBy(x => x));
            Assert.Single(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name == "P-给水-管道");
            // the half circles made one circle, the quarter arc a polyline with its bulge
            Assert.Empty(model.Entities.OfType<DxfArc>());
            DxfCircle circle = Assert.Single(model.Entities.OfType<DxfCircle>());
            Assert.Equal("A-家具", circle.Layer.Name);
            Assert.Equal(500, circle.Radius, 6);
            DxfLwPolyline arc = Assert.Single(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name == "A-家具");
            Assert.Equal(new[] { 8500.0, 0, 8000, 500 }, arc.Vertices.SelectMany(v => new[] { Math.Round(v.X, 6), Math.Round(v.Y, 6) }));
            Assert.Equal(Math.Tan(Math.PI / 8), arc.Vertices[0].Bulge, 6);
            DxfInsert insert = Assert.Single(model.Entities.OfType<DxfInsert>());
            Assert.Equal("A-门", insert.Layer.Name);
            Assert.Equal("单扇门-M1", insert.Block.Name);
            // the text in an SHX style, its width corrected for 宋体, its φ the diameter code
            DxfMText text = Assert.Single(model.Entities.OfType<DxfMText>());
            Assert.Equal("管道%%C100", text.Text);
            Assert.Equal(new object[] { "宋体 mm0.93", "simplex.shx", "gbcbig.shx", 0.93 }, new object[] { text.Style.Name, text.Style.FontFilename, text.Style.BigFontFilename, text.Style.WidthFactor });
        }

        [Fact]
        public void KeywordsUnmappedSystemsCircledNumbersAndTheDefaultDoteLayer()
        {
            Host.Start();
            var level = new Level(Host.Document) { Name = "F1" };
            var view = new View(Host.Document) { Name = "F1 平面", LevelId = level.Id };
            Curve(Line.CreateBound(Mm(0, 0), Mm(1000, 0)), "轴网", level);
            // a family whose name holds a keyword (电梯 goes on 电扶梯), a pipe of a system no row names, a circled number
            var family = new Family(Host.Document) { Name = "客梯电梯", FamilyCategory = new Category { Name = "专用设备" } };
            Host.Document.Create.NewFamilyInstance(Mm(0, 1000), new FamilySymbol(family) { Name = "T1" }, level, StructuralType.NonStructural).Category = family.FamilyCategory;
            var other = new PipingSystemType(Host.Document) { Name = "中水" };
            Pipe.Create(Host.Document, other.Id, new PipeType(Host.Document).Id, level.Id, Mm(0, 2000), Mm(3000, 2000)).Category = new Category { Name = "管道" };
            TextNote.Create(Host.Document, view.Id, Mm(0, 5000), "①轴", new TextNoteType(Host.Document) { Name = "宋体" }.Id);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");

            Assert.Equal(Result.Succeeded, Export(level, path));

            DxfModel model;
            using (var file = File.OpenRead(path))
                model = new DwgReader(file).Read();
            Assert.Equal("电扶梯", Assert.Single(model.Entities.OfType<DxfInsert>()).Layer.Name);
            Assert.Equal(2, model.GetLayerWithName("电扶梯").Color.ColorIndex);
            Assert.Equal("管道", Assert.Single(model.Entities.OfType<DxfLwPolyline>(), p => p.Layer.Name != "DOTE").Layer.Name);
            DxfMText text = Assert.Single(model.Entities.OfType<DxfMText>());
            Assert.Equal(new[] { "①轴", "宋体" }, new[] { text.Text, text.Style.Name });
            Assert.True(model.GetLayerWithName("DOTE").Enabled);
        }

        /// <summary>
        /// floors.txt imported (模型导入) on a level of its own: with the precast slab B1, the
        /// cast-in-place floor XB1, 1000 × 1200 at 0, 0.
        /// </summary>
        [Fact]
        public void ExportsTheCastInPlaceFloorOfAnImportByItsEdges()
        {
            Host.Start();
            var level = new Level(Host.Document) { Name = "F3" };
            new View(Host.Document) { Name = "F3 平面", LevelId = level.Id };
            Importer.ImportFloors<FloorShapeModeling>("floors.txt", level);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");

            Assert.Equal(Result.Succeeded, Export(level, path));

            DxfModel model;
            using (var file = File.OpenRead(path))
                model = new DwgReader(file).Read();
            // the cast-in-place floor, on the level with the slab, drawn by its edges (sorted along X, then Y)
            var corners = model.Entities.OfType<DxfLwPolyline>().SelectMany(p => p.Vertices).Select(v => (Math.Round(v.X, 6), Math.Round(v.Y, 6))).Distinct().OrderBy(c => c);
            Assert.Equal(new[] { (0.0, 0.0), (0.0, 1200.0), (1000.0, 0.0), (1000.0, 1200.0) }, corners);
        }

        [Fact]
        public void ALevelWithoutViewsExportsNothing()
        {
            Host.Start();
            var level = new Level(Host.Document) { Name = "F2" };
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");

            Assert.Equal(Result.Cancelled, Export(level, path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void RegularNameMakesNamesSafeOneWay()
        {
            var command = new ExportToDwg();

            Assert.Equal("A_B_-C_", command.RegularName("A.B(/C)"));
            Assert.Equal(command.RegularName("楼_1_"), command.RegularName("楼（1）"));
        }

        [Fact]
        public void TheMirrorMatricesReflectAcrossTheLineAndThePlane()
        {
            var line = new DxfLine(new Point3D(3, 4, 5), new Point3D(1, 1, 0));

            // across the Y axis (given as its direction), then across the XY plane (given as its normal)
            line.TransformMe(new TransformConfig(), ExportToDwg.GetMirrorMatrix(new Vector2D(0, 1)));
            line.TransformMe(new TransformConfig(), ExportToDwg.GetMirrorMatrix(new Vector3D(0, 0, 1)));

            Assert.Equal(new[] { -3.0, 4, -5 }, new[] { line.Start.X, line.Start.Y, line.Start.Z }.Select(v => Math.Round(v, 9)));
            Assert.Equal(new[] { -1.0, 1, 0 }, new[] { line.End.X, line.End.Y, line.End.Z }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void ALineEndingInsideACircleKeepsOnlyItsPartOutside()
        {
            var model = new DxfModel();
            var circle = new DxfCircle(new Point3D(0, 0, 0), 100);
            // 50 inside the circle and 20 outside, whichever way the line runs
            var lines = new List<DxfLine> { new DxfLine(new Point3D(50, 0, 0), new Point3D(120, 0, 0)), new DxfLine(new Point3D(0, 120, 0), new Point3D(0, 50, 0)) };
            lines.ForEach(model.Entities.Add);

            new ExportToDwg().CutLinesByCircles(model, new List<DxfEntity> { circle }, lines, new List<DxfLine>());

            Assert.Equal(new[] { 100.0, 120, 120, 100 }, new[] { lines[0].Start.X, lines[0].End.X, lines[1].Start.Y, lines[1].End.Y }.Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void CompareDwgBlockMatchesTheSameShapeWhicheverWayItsLinesRun()
        {
            var command = new ExportToDwg();
            var block = new DxfBlock("B");
            block.Entities.Add(new DxfLine(new Point3D(0, 0, 0), new Point3D(100, 0, 0)));
            block.Entities.Add(new DxfArc(new Point3D(50, 0, 0), 50, 0, Math.PI));
            DxfArc arc() => new DxfArc(new Point3D(50, 0, 0), 50, 0, Math.PI);

            Assert.True(command.CompareDwgBlock(new List<DxfEntity> { new DxfLine(new Point3D(100, 0, 0), new Point3D(0, 0, 0)), arc() }, block));
            Assert.False(command.CompareDwgBlock(new List<DxfEntity> { new DxfLine(new Point3D(0, 5, 0), new Point3D(100, 5, 0)), arc() }, block));
            Assert.False(command.CompareDwgBlock(new List<DxfEntity> { arc() }, block));
            Assert.False(command.CompareDwgBlock(new List<DxfEntity>(), new DxfBlock("empty")));
        }
    }
}
