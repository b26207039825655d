/*
 * Checks the slab batch imports end to end in the Revit host. Each import test starts the host and
 * runs an import through Importer, which drives the command's private methods by reflection. It
 * then finds the new floors, family instances and families with collectors and checks their
 * parameters, the PCSlab data stored on the family, and the FloorModelingModel stored on the solid
 * extrusion inside the family document. Theories bind the generic helpers to each command type at
 * run time with MakeGenericMethod. The last test calls CreateFloorTypes and CreateFloor on a bare
 * document to check how floor types are copied by thickness and when the import throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using PC.Core.Model;
using solraLor.XB.App.PCB.FloorModeling;
using solraLor.XB.App.PCBatchFloor;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Import
{
    public class FloorShapeModelingTests
    {
        /// <summary>
        /// Finds a family in the host project by exact name; Single throws when no family, or more
        /// than one, has that name.
        /// </summary>
        private static Family Family(string name) =>
            new FilteredElementCollector(Host.Document).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name == name);

        /// <summary>
        /// floors.txt: the precast slab B1, 3000 × 1200 at (1000, 0), a 200 × 100 notch at its lower
        /// left, 60 of its 130 precast, its top at 3000; three bottom bars (the first running 200
        /// past the left edge, which hooks), three trusses, an 86 box; and the cast-in-place floor
        /// XB1, 120 thick.
        /// </summary>
        [Fact]
        public void ImportsTheCastInPlaceFloorsAndEachPrecastSlabAsAFamilyWithItsDataOnTheChosenLevel()
        {
            Host.Start();
            // Later lookups filter on this level's Id, so they only find elements this import put
            // on it.
            var level = new Level(Host.Document) { Name = "二层板" };
            // ImportFloors makes the cast-in-place floors first, then each precast slab.
            Importer.ImportFloors<FloorShapeModeling>("floors.txt", level);

            // XB1 is the only floor on the level, and its type name carries its 120 thickness.
            Floor floor = new FilteredElementCollector(Host.Document).OfClass(typeof(Floor)).Cast<Floor>().Single(f => f.LevelId == level.Id);
            Assert.Equal("FloorThick-120-Structural", floor.FloorType.Name);
            Assert.Equal(level.Id, floor.LookupParameter("标高").AsElementId());
            // Thickness and height offset are read in feet and converted to millimetres before
            // comparing.
            Assert.Equal(new[] { 120, 3000 }, new[] { floor.LookupParameter("厚度").AsDouble().FeetToMm(), floor.LookupParameter("自标高的高度偏移").AsDouble().FeetToMm() });

            FamilyInstance instance = new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.LevelId == level.Id);
            Family family = instance.Symbol.Family;
            Assert.Equal("B1", family.Name);
            XYZ at = ((LocationPoint)instance.Location).Point;
            // The instance stands at the slab's (1000, 0) corner; its offset is 3000 − 130 = 2870,
            // the top less the full slab depth.
            Assert.Equal(new[] { 1000, 0, 2870 }, new[] { at.X.FeetToMm(), at.Y.FeetToMm(), instance.LookupParameter("偏移量").AsDouble().FeetToMm() });

            PCSlab slab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
            // Only the 60 precast part of the 130 is stored as the slab's thickness.
            Assert.Equal(new[] { 3000, 1200, 60 }, new[] { slab.Length, slab.Width, slab.Thickness });
            // Only the first bar runs 200 past the left edge, so it alone gets a 90° start hook.
            Assert.Equal(new[] { 90.0, 0, 0 }, slab.Rebars.Select(r => r.StartHook.Angle));
            Assert.Equal(3, slab.TrussRebars.Count);
            RectangleOpening notch = Assert.Single(slab.RectangleOpenings);
            // The notch is stored from the slab's lower left: left 0, bottom 0, 200 long and 100
            // wide.
            Assert.Equal(new[] { 0, 0, 200, 100 }, new[] { notch.Left, notch.Bottom, notch.Length, notch.Width });
            Assert.Equal(OpeningPosition.LeftBottom, notch.Position);
            ElectricalBox box = Assert.Single(slab.ElectricalBoxs);
            Assert.Equal(new[] { 1240, 620 }, new[] { box.Left, box.Bottom });

            // EditFamily opens the slab's family document, where the body and the data stored on
            // it can be read.
            Document doc = Host.Document.EditFamily(family);
            // The body is the single solid extrusion, and the family has exactly one void
            // extrusion besides it.
            Extrusion body = new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Single(e => e.IsSolid);
            Assert.Single(new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>(), e => !e.IsSolid);
            // the trusses' spacing the widest gap between them (600, then 300)
            Assert.Equal(600, body.GetData<FloorModelingModel>(Resources.PCBMainExtrusion, "MianExtrusion").TrussSpacing);
        }

        /// <summary>
        /// The other batch imports make slabs alike, each from its sample file: one 2400 × 1200
        /// precast slab (60 of 130, its top at 2900) with a notch at one corner, an X and a Y bar
        /// and a truss; cover 20. The bars force the slab's way lies on the cover, the others on them.
        /// </summary>
        [Theory]
        [InlineData(typeof(PCFModeling), "pcf.txt", "PCF1", OpeningPosition.LeftTop, new[] { 0, 1000, 300, 200 }, new[] { 24, 33 })]
        [InlineData(typeof(PCQTModeling), "pcqt.txt", "QT1", OpeningPosition.RightTop, new[] { 2100, 900, 300, 300 }, new[] { 34, 25 })]
        [InlineData(typeof(SYVENIAModeling), "syvenia.txt", "SY1", OpeningPosition.RightBottom, new[] { 2200, 0, 200, 200 }, new[] { 24, 33 })]
        [InlineData(typeof(StairModeling), "stairs.txt", "LT1", OpeningPosition.LeftBottom, new[] { 0, 0, 300, 200 }, new[] { 34, 25 })]
        public void TheOtherImportsMakeEachSlabAsAFamilyWithItsDataOnTheChosenLevel(Type import, string file, string name, OpeningPosition corner, int[] notch, int[] barHeights)
        {
            Host.Start();
            var level = new Level(Host.Document) { Name = name + "层" };
            // ImportFloors is static and generic over the command, so it is bound to the theory's
            // type and invoked with a null target.
            typeof(Importer).GetMethod("ImportFloors").MakeGenericMethod(import).Invoke(null, new object[] { file, level });

            Family family = Family(name);
            FamilyInstance instance = new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Family == family);
            Assert.Equal(level.Id, instance.Level.Id);
            // 2900 − 130 = 2770: the slab's top less its full depth.
            Assert.Equal(2770, instance.LookupParameter("偏移量").AsDouble().FeetToMm());
            PCSlab slab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
            Assert.Equal(new[] { 2400, 1200, 60 }, new[] { slab.Length, slab.Width, slab.Thickness });
            RectangleOpening opening = Assert.Single(slab.RectangleOpenings);
            Assert.Equal(corner, opening.Position);
            Assert.Equal(notch, new[] { opening.Left, opening.Bottom, opening.Length, opening.Width });
            // Each bar's centre height shows which layer it lies on. In pcf and syvenia the first
            // bar is the lower one (24, then 33); in pcqt and stairs it is the upper one (34, then
            // 25).
            Assert.Equal(barHeights, slab.Rebars.Select(r => r.Center.Z.FeetToMm()));
            // the two bars and the truss placed in the family; one truss keeps the 600 spacing, its
            // width and top bar read from it
            Document doc = Host.Document.EditFamily(family);
            // Exactly three instances are placed inside the family: the two bars and the truss.
            Assert.Equal(3, new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Count());
            FloorModelingModel settings = new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Single(e => e.IsSolid)
                .GetData<FloorModelingModel>(Resources.PCBMainExtrusion, "MianExtrusion");
            Assert.Equal((600, TrussWidthOption.W100, TrussTopRebarDiameterType.D10), (settings.TrussSpacing, settings.TrussWidthType, settings.TopRebarDiameterType));
        }

        /// <summary>
        /// The sample slab with its X bar drawn from right to left: still an X bar on the X layer,
        /// its family drawn left to right; the settings stored on the body hold the slab's own size.
        /// </summary>
        [Theory]
        [InlineData(typeof(PCFModeling), "pcf.txt", new[] { 24, 33 })]
        [InlineData(typeof(PCQTModeling), "pcqt.txt", new[] { 34, 25 })]
        [InlineData(typeof(SYVENIAModeling), "syvenia.txt", new[] { 24, 33 })]
        [InlineData(typeof(StairModeling), "stairs.txt", new[] { 34, 25 })]
        public void ABarDrawnRightToLeftStaysAnXBarAndTheStoredSettingsHoldTheSlabsSize(Type import, string file, int[] barHeights)
        {
            Host.Start();
            // ImportReversed is private, static and generic, so it is found with NonPublic |
            // Static and bound to the theory's command type.
            var family = (Family)typeof(FloorShapeModelingTests).GetMethod(nameof(ImportReversed), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(import).Invoke(null, new object[] { file });

            PCSlab slab = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
            Assert.Equal(barHeights, slab.Rebars.Select(r => r.Center.Z.FeetToMm()));
            // After its ends are swapped, the first bar still carries the X-bar name.
            Assert.Equal("X方向钢筋", slab.Rebars[0].Name);
            Document doc = Host.Document.EditFamily(family);
            // A bar placed in the direction it was drawn would have its hand orientation along −X;
            // none does.
            Assert.DoesNotContain(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>(), i => i.HandOrientation.IsAlmostEqualTo(-XYZ.BasisX));
            FloorModelingModel settings = new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Single(e => e.IsSolid)
                .GetData<FloorModelingModel>(Resources.PCBMainExtrusion, "MianExtrusion");
            // The stored settings hold the slab's 2400 × 1200.
            Assert.Equal((2400, 1200), (settings.FloorLength, settings.FloorWidth));
        }

        /// <summary>
        /// Imports one precast slab from the sample file, with its first straight bar reversed. The
        /// steps run in order: Click sets up the command and a new level, the file is read
        /// separately, and the single precast shape is renamed and edited. The command's slabInfo
        /// then gets the file's base point and cover, as ImportFloors sets them, and
        /// CreateSingleSlab runs on that shape.
        /// </summary>
        private static Family ImportReversed<T>(string file) where T : solraLor.XB.App.Base.BaseCommand, new()
        {
            // Naming the level after the file gives each theory row its own level.
            T command = Importer.Click<T>(new Level(Host.Document) { Name = file + "反向" });
            ExportFloorModel floors = Importer.Read<ExportFloorModel>(file);
            // Single throws unless the file holds exactly one precast shape.
            FloorShapeModel shape = floors.ShapeModels.Single(s => s.OriginModel.IsPC);
            // The family is named after this id, so the suffix keeps it apart from a family a
            // plain import of the same file would make.
            shape.OriginModel.Id += "反向";
            // Swapping Start and End through tuple assignment reverses the bar in place.
            var bar = shape.straightRebars[0];
            (bar.Start, bar.End) = (bar.End, bar.Start);
            var slabInfo = (ExportFloorModel)typeof(T).GetField("slabInfo").GetValue(command);
            slabInfo.BasePoint = floors.BasePoint;
            slabInfo.ProtectLayerThick = floors.ProtectLayerThick;
            Importer.Call(command, "CreateSingleSlab", shape, typeof(T).GetField("viewModel").GetValue(command));
            return Family(shape.OriginModel.Id);
        }

        [Fact]
        public void CastInPlaceFloorTypesAreMadeOncePerThicknessFromTheProjectsFirstType()
        {
            // A bare document has no floor type yet; only the concrete material is added first.
            var doc = new Document();
            new Material(doc) { Name = "混凝土" };
            var command = new FloorShapeModeling();
            var floors = new ExportFloorModel();
            // One cast-in-place floor, 200 thick.
            floors.ShapeModels.Add(new FloorShapeModel { OriginModel = new FloorModel { FloorThick = 200 } });
            // a project without a floor type to copy can't take them
            Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(() => Importer.Call(command, "CreateFloorTypes", doc, floors)).InnerException);

            // A single 150 floor type is added as the type to copy from.
            var type = new FloorType(doc) { Name = "常规 - 150mm" };
            CompoundStructure layers = type.GetCompoundStructure();
            layers.SetLayers(new[] { new CompoundStructureLayer { Width = 150.0.MmToFeet() } });
            type.SetCompoundStructure(layers);
            Importer.Call(command, "CreateFloorTypes", doc, floors);
            // CreateFloorTypes runs twice; the Single below shows the second run adds no second
            // 200 type.
            var types = (List<FloorType>)Importer.Call(command, "CreateFloorTypes", doc, floors);

            FloorType made = Assert.Single(new FilteredElementCollector(doc).OfClass(typeof(FloorType)).Cast<FloorType>(), t => t.Name == "FloorThick-200-Structural");
            // The copied type's layers add up to the floor's 200, not the source type's 150.
            Assert.Equal(200, made.GetCompoundStructure().GetWidth().FeetToMm());
            Assert.Equal("FloorMaterial", doc.GetElement(made.GetCompoundStructure().GetLayers()[0].MaterialId).Name);
            // a floor whose type wasn't made (here one of 250) stops the import
            floors.ShapeModels[0].OriginModel.FloorThick = 250;
            // The types list only holds the 200 type, so a 250 floor makes CreateFloor throw.
            // Reflection wraps that exception, hence the check on InnerException.
            Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(() => Importer.Call(command, "CreateFloor", doc, floors, new Level(doc), types)).InnerException);
        }
    }
}
