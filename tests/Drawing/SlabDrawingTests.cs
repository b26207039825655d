/*
 * Checks the slab shop drawings by building a PCSlab in code: 3000 × 1200 with a rectangular
 * opening, a triangular corner chamfer, three X bars, two Y bars and a truss. PlaceAndPick stores
 * it on a family under ExternalGuid and "pcFloorData" and selects an instance. PcbDrawing or
 * MultiPcbDrawing then runs with its save dialog answered by a temporary .dwg path, and DwgReader
 * reads the written file back. The assertions look at layers, block names, insertion points and
 * texts. Three tests instead call the slab's Init, GetTop and GetQuality directly, without
 * drawing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Drawing
{
    public class SlabDrawingTests
    {
        /// <summary>
        /// XYZ values are in feet, so the millimetre figures are converted here.
        /// </summary>
        private static XYZ Mm(double x, double y, double z) => new XYZ(x.MmToFeet(), y.MmToFeet(), z.MmToFeet());

        /// <summary>
        /// The length is chosen when the bar is built: 2900 only for a normal of exactly +X, 1100
        /// otherwise. The centre height of 30 is half the 60 thickness.
        /// </summary>
        private static StraightRebar Bar(string name, double x, double y, XYZ normal) => new StraightRebar
        {
            Name = name,
            Diameter = 8,
            Length = normal.X == 1 ? 2900 : 1100,
            Center = Mm(x, y, 30),
            Normal = normal,
            StartHook = new Hook { Angle = 0, Length = 0 },
            EndHook = new Hook { Angle = 0, Length = 0 }
        };

        /// <summary>A 3000 × 1200 slab with an opening, a corner chamfer, bars both ways and a truss.</summary>
        private static PCSlab Slab()
        {
            var slab = new PCSlab { Length = 3000, Width = 1200, Thickness = 60, ConcreteGrade = ConcreteGrade.C30 };
            slab.RectangleOpenings.Add(new RectangleOpening { Left = 1000, Bottom = 400, Length = 300, Width = 200 });
            // Cuts the triangle with 200 legs from the corner at (0,0). Its location line runs up
            // through the full 60 thickness.
            slab.Chamfers.Add(new Chamfer
            {
                ChamferOption = ChamferCategory.A,
                LocationLine = Line.CreateBound(Mm(0, 0, 0), Mm(0, 0, 60)),
                Profiles = new List<Line>
                {
                    Line.CreateBound(Mm(0, 0, 0), Mm(200, 0, 0)),
                    Line.CreateBound(Mm(200, 0, 0), Mm(0, 200, 0)),
                    Line.CreateBound(Mm(0, 200, 0), Mm(0, 0, 0))
                }
            });
            // Each X bar is centred at x 1500, so the 2900 bar runs from 50 to 2950.
            foreach (int y in new[] { 300, 600, 900 })
                slab.Rebars.Add(Bar("X", 1500, y, XYZ.BasisX));
            // Each Y bar is centred at y 600, so the 1100 bar runs from 50 to 1150.
            foreach (int x in new[] { 700, 2300 })
                slab.Rebars.Add(Bar("Y", x, 600, XYZ.BasisY));
            slab.TrussRebars.Add(new TrussRebar
            {
                Name = "A80", Length = 2800, Width = 80, Height = 80, TopDiameter = 8, BottomDiameter = 6, ObliqueDiameter = 6,
                WaveLength = 200, Offset = 100, Center = Mm(1500, 450, 40), Normal = XYZ.BasisX
            });
            return slab;
        }

        /// <summary>Places an instance of a slab family holding the slab's data and picks it.</summary>
        private static FamilyInstance PlaceAndPick(PCSlab slab, string name)
        {
            Host.Start();
            // The slab data lives on the family. The instance only points to it through its
            // symbol.
            var family = new Family(Host.Document) { Name = name };
            family.SetData(Resources.ExternalGuid, "pcFloorData", slab);
            var instance = new FamilyInstance(new FamilySymbol(family)) { Name = name };
            // Each call replaces the selection with this one instance, and the drawing commands
            // work from the selection.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
            return instance;
        }

        private static DxfModel DrawAndRead(ICommand command)
        {
            // A random name keeps each test's output file separate.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            // SaveDialog.AnswerWith supplies path as the answer to the 楼板出图 save dialog while the
            // using block is open.
            using (SaveDialog.AnswerWith("楼板出图", path))
                command.Execute(null);
            Assert.True(File.Exists(path), "no drawing was written");
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        [Fact]
        public void PcbDrawingDrawsTheSlabsShopDrawingToAFile()
        {
            PlaceAndPick(Slab(), "DBS1-1");

            DxfModel model = DrawAndRead(new PcbDrawing());

            // the outline less the chamfered corner, and the opening
            var outlines = model.Entities.OfType<DxfLwPolyline>().Where(p => p.Layer.Name == XBConfig.PCBoundary).ToList();
            // The outline has five vertices: the rectangle's four corners, with (0,0) replaced by
            // the chamfer's ends at (200,0) and (0,200).
            Assert.Contains(outlines, p => p.Vertices.Count == 5);
            Assert.Contains(outlines, p => p.Vertices.Count == 4
                && p.Vertices.Max(v => v.Position.X) - p.Vertices.Min(v => v.Position.X) == 300
                && p.Vertices.Max(v => v.Position.Y) - p.Vertices.Min(v => v.Position.Y) == 200);
            // each bar in the template view and in the rebar view
            var rebarInserts = model.Entities.OfType<DxfInsert>().Where(i => i.Block.Name.EndsWith("-Top")
                && (i.Layer.Name == XBConfig.PCRebarX || i.Layer.Name == XBConfig.PCRebarY)).ToList();
            // There are 5 bars, each drawn once in the template view and once in the rebar view.
            Assert.Equal(2 * 5, rebarInserts.Count);
            Assert.Contains(model.Entities.OfType<DxfDimension>(), d => d.Layer.Name == XBConfig.PCDim);
            var texts = model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).Select(t => t.Text).ToList();
            Assert.Contains("模板图", texts);
            Assert.Contains("配筋图", texts);
        }

        [Fact]
        public void TheRebarViewStandsRightOfTheTemplateBy600PerOutlineColumnAnd1500()
        {
            PlaceAndPick(Slab(), "DBS1-2");

            DxfModel model = DrawAndRead(new PcbDrawing());

            // the outline's X values are 0, 200 and 3000: (3 - 1) × 600 + 1500 past the slab's length
            double Title(string text) => model.Entities.OfType<DxfText>().Single(t => t.Text == text).Position.X;
            // 3000 + 1200 + 1500 = 5700 between the two view titles.
            Assert.Equal(3000 + 2 * 600 + 1500, Title("配筋图") - Title("模板图"));
        }

        [Fact]
        public void RebarGroupsAreMarkedInOrderAndBlocksAreReusedByName()
        {
            PlaceAndPick(Slab(), "DBS1-3");

            DxfModel model = DrawAndRead(new PcbDrawing());

            var marks = model.Entities.OfType<DxfInsert>().Select(i => i.Block.Name).Where(n => n.StartsWith("Header-")).Distinct().ToList();
            // the X bars make group 1, the Y bars group 2, the truss is marked by its length
            Assert.Equal(new[] { "Header-1", "Header-2", "Header-D28" }, marks.OrderBy(n => n));
            // The three identical X bars share one block definition.
            Assert.Single(model.Blocks, b => b.Name == "X-8-2900-0-0-Top");
        }

        [Fact]
        public void InitDrawsEachBlockOnce()
        {
            var modelBase = new ModelBase();
            PCSlab slab = Slab();

            slab.Init(modelBase);
            int count = modelBase.Model.Blocks.Count;
            // The second Init sees the blocks already present and adds none.
            slab.Init(modelBase);

            Assert.Equal(count, modelBase.Model.Blocks.Count);
            Assert.Single(modelBase.Model.Blocks, b => b.Name == "X-8-2900-0-0-Top");
        }

        [Fact]
        public void GetTopGivesTheOutlineFirstAndTheHolesAfter()
        {
            PCSlab slab = Slab();
            // Inserted at index 0, so the openings list holds the 2500 opening before the 1000
            // one.
            slab.RectangleOpenings.Insert(0, new RectangleOpening { Left = 2500, Bottom = 100, Length = 100, Width = 100 });

            var top = slab.GetTop();

            // One outline plus two holes.
            Assert.Equal(3, top.Count);
            Assert.Equal(5, top[0].Count);
            Assert.Equal(0, top[0].Min(p => p.X));
            // The holes come out as 1000 then 2500, not in the list's order.
            Assert.Equal(new[] { 1000.0, 2500.0 }, top.Skip(1).Select(h => h.Min(p => p.X)));
        }

        [Fact]
        public void MultiPcbDrawingLaysTheSlabsOutSideBySideInOneFile()
        {
            FamilyInstance first = PlaceAndPick(Slab(), "DBS2-1");
            FamilyInstance second = PlaceAndPick(Slab(), "DBS2-2");
            // The selection order is the reverse of the placing order.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { second.Id, first.Id });

            DxfModel model = DrawAndRead(new MultiPcbDrawing());

            // Each slab is drawn inside its own PCA2 frame block.
            var frames = model.Entities.OfType<DxfInsert>().Where(i => i.Block.Name == XBConfig.PCA2).ToList();
            Assert.Equal(2, frames.Count);
            // The frames are 23000 apart along X, in the order they appear in the model's
            // entities.
            Assert.Equal(23000, frames[1].InsertionPoint.X - frames[0].InsertionPoint.X);
            var names = model.Entities.OfType<DxfText>().Select(t => t.Text).ToList();
            Assert.Contains("DBS2-1", names);
            Assert.Contains("DBS2-2", names);
        }

        [Theory]
        [InlineData(typeof(PcbDrawing))]
        [InlineData(typeof(MultiPcbDrawing))]
        public void ACircleOpeningIsLeftOutOfTheTemplateHatch(Type command)
        {
            PCSlab slab = Slab();
            // The circle sits at (2500, 800), clear of the rectangular opening at 1000–1300 ×
            // 400–600.
            slab.CircleOpenings.Add(new CircleOpening { Location = new DbXYZ(2500.0.MmToFeet(), 800.0.MmToFeet(), 0), Radius = 50 });
            PlaceAndPick(slab, "DBS3-" + command.Name);

            DxfModel model = DrawAndRead((ICommand)Activator.CreateInstance(command));

            var hatch = model.Entities.OfType<DxfHatch>().Single(h => h.Layer.Name == XBConfig.PCHatch);
            // The circle shows up as a hatch boundary made with an arc edge.
            Assert.Contains(hatch.BoundaryPaths, p => p.Edges.OfType<DxfHatch.BoundaryPath.ArcEdge>().Any());
        }

        [Theory]
        [InlineData(typeof(PcbDrawing))]
        [InlineData(typeof(MultiPcbDrawing))]
        public void ABarLaidTheOtherWayGetsItsLeaderToo(Type command)
        {
            PCSlab slab = Slab();
            // Only the normal changes. The bar keeps the 2900 length it got when built with +X.
            slab.Rebars[0].Normal = -XYZ.BasisX;
            PlaceAndPick(slab, "DBS4-" + command.Name);

            DxfModel model = DrawAndRead((ICommand)Activator.CreateInstance(command));

            // one leader for each of the 3 X bars, the 2 Y bars and the truss
            Assert.Equal(6, model.Entities.OfType<DxfLeader>().Count());
        }

        [Theory]
        [InlineData(typeof(PcbDrawing))]
        [InlineData(typeof(MultiPcbDrawing))]
        public void ASlabWithASingleColumnOfYBarsIsDrawn(Type command)
        {
            PCSlab slab = Slab();
            // Index 4 is the Y bar at x 2300, which leaves the single Y bar at 700.
            slab.Rebars.RemoveAt(4);
            PlaceAndPick(slab, "DBS5-" + command.Name);

            DxfModel model = DrawAndRead((ICommand)Activator.CreateInstance(command));

            Assert.Contains(model.Entities.OfType<DxfInsert>(), i => i.Block.Name == "Header-1");
        }

        [Theory]
        [InlineData(typeof(PcbDrawing))]
        [InlineData(typeof(MultiPcbDrawing))]
        public void ASlabWithoutTrussesIsDrawn(Type command)
        {
            PCSlab slab = Slab();
            // With no trusses left, only bar leaders should be drawn.
            slab.TrussRebars.Clear();
            PlaceAndPick(slab, "DBS6-" + command.Name);

            DxfModel model = DrawAndRead((ICommand)Activator.CreateInstance(command));

            // the leaders of the 3 X bars and the 2 Y bars, none for trusses
            Assert.Equal(5, model.Entities.OfType<DxfLeader>().Count());
        }

        [Fact]
        public void AHookBentTheOtherWayWeighsTheSame()
        {
            // Also sets the end hook on the bar Bar returns: 100 long with a radius of 20.
            StraightRebar Hooked(double angle) => Bar("X", 1500, 300, XYZ.BasisX)
                .Also(b => b.EndHook = new Hook { Angle = angle, Length = 100, Radius = 20 });
            ComplexShapeRebar Complex(double angle) => new ComplexShapeRebar
            {
                Diameter = 8, Length = 1000, EndHook = new Hook { Angle = angle, Length = 100, Radius = 20 }
            };

            // GetQuality must give the same value for +90 and −90 hooks, to six decimal places.
            Assert.Equal(Hooked(90).GetQuality(), Hooked(-90).GetQuality(), 6);
            Assert.Equal(Complex(90).GetQuality(), Complex(-90).GetQuality(), 6);
        }
    }
}
