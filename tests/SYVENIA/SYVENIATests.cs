using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.Properties;
using solraLor.XB.App.SYVENIA.SYVENIAInsulationWall;
using solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.ViewModels;
using solraLor.XB.App.SYVENIA.SYVENIAPutBox;
using solraLor.XB.App.SYVENIA.SYVENIAPutBox.ViewModels;
using solraLor.XB.App.SYVENIA.SYVENIAWallDrawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.SYVENIA
{
    /// <summary>
    /// The SYVENIA shear-wall jobs on a wall family made in the host stand-in. Placing embedded items
    /// and the insulation layer stop at their WPF windows under Mono: the tests run the work after
    /// the window through the commands' own methods with the view model the window hands back.
    /// </summary>
    public class SYVENIATests
    {
        private static XYZ Mm(double x, double y, double z) => new XYZ(x.MmToFeet(), y.MmToFeet(), z.MmToFeet());

        private static StraightRebar Bar(string name, XYZ center, XYZ normal, int length) => new StraightRebar
        {
            Name = name, Diameter = 12, Length = length, Center = center, Normal = normal, StartHook = new Hook(), EndHook = new Hook()
        };

        /// <summary>A 3000 × 200 × 2800 wall, 20 above its level, with a vertical and a horizontal bar and an 86 box on its inner face.</summary>
        private static SYVENIAWall Wall()
        {
            var wall = new SYVENIAWall
            {
                Length = 3000, Width = 200, Height = 2800, BottomOffset = 20, LevelHeight = 3000, ProtectiveLayerThickness = 20,
                HRebar_LeftExtendedLength = 200, HRebar_RightExtendedLength = 200
            };
            wall.StraightRebars.Add(Bar("1#竖向钢筋", Mm(300, 50, 1420), XYZ.BasisZ, 2800));
            wall.StraightRebars.Add(Bar("1#水平钢筋", Mm(1500, 50, 200), XYZ.BasisX, 3400));
            wall.ElectricalBoxs.Add(new ElectricalBox { Name = "86Box", Location = new DbXYZ(1000, 0, 1200), HostfaceNormal = -XYZ.BasisY });
            return wall;
        }

        /// <summary>Places an instance of a wall family holding the wall's data and picks it.</summary>
        private static Family PlaceAndPick(SYVENIAWall wall, string name)
        {
            Host.Start();
            var family = new Family(Host.Document) { Name = name };
            family.SetData(Resources.PcqWallGuid, "pcWallData", wall);
            var instance = new FamilyInstance(new FamilySymbol(family)) { Name = name };
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { instance.Id });
            return family;
        }

        /// <summary>
        /// The wall family's own document: a material, the wall body tagged as its main extrusion and
        /// an instance of the rebar family for each stored bar, its type named as the updater reads it.
        /// </summary>
        private static Document EditWall(Family family, SYVENIAWall wall)
        {
            Document familyDoc = Host.Document.EditFamily(family);
            using (var t = new Transaction(familyDoc, "墙体"))
            {
                t.Start();
                new Material(familyDoc) { Name = "混凝土" };
                XYZ[] corners = { Mm(0, 0, 20), Mm(3000, 0, 20), Mm(3000, 200, 20), Mm(0, 200, 20) };
                var profile = new CurveArray();
                for (int i = 0; i < 4; i++)
                    profile.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
                var loops = new CurveArrArray();
                loops.Append(profile);
                Extrusion body = familyDoc.FamilyCreate.NewExtrusion(true, loops, familyDoc.CreateSketchPlane(XYZ.BasisZ, corners[0]), wall.Height.MmToFeet());
                body.SetData(Resources.SYVENIAMianExtrusion, "SYVENIAMianExtrusion", body.Id.ToString());
                foreach (StraightRebar bar in wall.StraightRebars)
                    PlaceBar(familyDoc, bar.Name == "1#水平钢筋" ? "SYVENIA_HRebar" : "SYVENIA_VRebar1", bar.Center, bar.Normal, bar.Length / 2.0, bar.Length / 2.0);
                t.Commit();
            }
            return familyDoc;
        }

        private static FamilyInstance PlaceBar(Document familyDoc, string type, XYZ center, XYZ direction, double left, double right)
        {
            Family rebarFamily = familyDoc.GetFamily("PC筋族", new SYVENIAPutBoxCommand().FamilyPath + "2020");
            var symbols = rebarFamily.GetFamilySymbolIds().Select(familyDoc.GetElement).Cast<FamilySymbol>();
            FamilySymbol symbol = symbols.FirstOrDefault(a => a.Name == type) ?? (FamilySymbol)symbols.First().Duplicate(type);
            FamilyInstance bar = familyDoc.FamilyCreate.NewFamilyInstance(center, symbol, direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            bar.LookupParameter("左侧长度").Set(left.MmToFeet());
            bar.LookupParameter("右侧长度").Set(right.MmToFeet());
            bar.LookupParameter("钢筋半径").Set(6.0.MmToFeet());
            return bar;
        }

        private static object Call(object command, string method, params object[] args) =>
            command.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(command, args);

        /// <summary>
        /// 放置预埋件 run as the ribbon does (under Mono it stops at its window), then its work after
        /// the window with the view model the window hands back; returns the instances of the family
        /// placed in the wall family.
        /// </summary>
        private static List<FamilyInstance> Put(Family family, Document familyDoc, string familyName, PutBoxViewModel viewModel)
        {
            var command = new SYVENIAPutBoxCommand();
            ((ICommand)command).Execute(null);
            Assert.Equal(Result.Succeeded, Call(command, "PutEmbeddedParts", viewModel, viewModel, viewModel.SyveniaWall, family, familyDoc));
            return new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Symbol.FamilyName == familyName).ToList();
        }

        private static XYZ HostNormal(FamilyInstance instance) =>
            ((PlanarFace)instance.Document.GetElement(instance.HostFace).GetGeometryObjectFromReference(instance.HostFace)).FaceNormal;

        private static double[] Mms(IEnumerable<FamilyInstance> instances, System.Func<XYZ, double> axis) =>
            instances.Select(i => (double)axis(((LocationPoint)i.Location).Point).FeetToMm(2)).ToArray();

        [Fact]
        public void PutBoxPlacesTheItemsOnTheInnerFaceAtTheSpacingsAndKeepsThemWithTheWall()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-1");
            Document familyDoc = EditWall(family, wall);
            var viewModel = new PutBoxViewModel
            {
                SyveniaWall = wall, LeftDistance = 500, BottomDistance = 300,
                Settings = new PutBoxModel { FamilyCategory = FamilyCategory.Box86, PutCount = 4, PutSpacing = "400,300", PutDirection = PutDirection.Right }
            };

            List<FamilyInstance> placed = Put(family, familyDoc, "86Box", viewModel);

            // the last spacing repeats once the list runs out; heights count from the wall's bottom
            Assert.Equal(new double[] { 500, 900, 1200, 1500 }, Mms(placed, p => p.X));
            Assert.All(Mms(placed, p => p.Z), z => Assert.Equal(320, z));
            Assert.All(placed, i => Assert.True(HostNormal(i).IsAlmostEqualTo(-XYZ.BasisY)));
            // the family is loaded back with the wall's data and its new items
            Assert.True(familyDoc.IsClosed);
            var stored = family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData").ElectricalBoxs.Where(b => b.ID != null).ToList();
            Assert.Equal(placed.Select(i => i.Id.IntegerValue.ToString()), stored.Select(b => b.ID));
            Assert.All(stored, b => Assert.Equal("86Box", b.Name));
            Assert.Equal(new double[] { 500, 900, 1200, 1500 }, stored.Select(b => b.Location.X));
        }

        [Fact]
        public void HangNailsSitOnTheWallTopAtMidThicknessWhateverTheBottomDistance()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-2");
            Document familyDoc = EditWall(family, wall);
            var viewModel = new PutBoxViewModel
            {
                SyveniaWall = wall, LeftDistance = 600, BottomDistance = 300,
                Settings = new PutBoxModel { FamilyCategory = FamilyCategory.HangNail, PutCount = 2, PutSpacing = "1800" }
            };

            List<FamilyInstance> placed = Put(family, familyDoc, "pcqj吊钉", viewModel);

            // PutDirection.Up is the default: the second nail goes 1800 up from the first
            Assert.Equal(new double[] { 600, 600 }, Mms(placed, p => p.X));
            Assert.Equal(new double[] { 100, 100 }, Mms(placed, p => p.Y));
            Assert.Equal(new double[] { 2820, 4620 }, Mms(placed, p => p.Z));
            Assert.All(placed, i => Assert.True(HostNormal(i).IsAlmostEqualTo(XYZ.BasisZ)));
        }

        [Fact]
        public void NothingIsPlacedBeyondTheWall()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-10");
            Document familyDoc = EditWall(family, wall);
            var command = new SYVENIAPutBoxCommand();
            ((ICommand)command).Execute(null);
            var viewModel = new PutBoxViewModel { SyveniaWall = wall, LeftDistance = 3100, BottomDistance = 300 };

            Assert.Equal(Result.Failed, Call(command, "PutEmbeddedParts", viewModel, viewModel, wall, family, familyDoc));

            Assert.False(familyDoc.IsClosed);
            Assert.Single(family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData").ElectricalBoxs);
        }

        [Fact]
        public void InsulationWallBuildsTheLayerTheOuterLeafItsBarsAndGroovesAndRecordsThem()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-3");
            Document familyDoc = EditWall(family, wall);
            var command = new SYVENIAInsulationWallCommand();
            ((ICommand)command).Execute(null);
            // the view model as Invoke fills it before the window and the window hands it back
            var viewModel = new InsulationWallViewModel { SyveniaWall = wall };
            viewModel.Settings.OutSlabBottomOffset = wall.BottomOffset;
            viewModel.Settings.OutSlabHeight = wall.LevelHeight - wall.BottomOffset;
            viewModel.Settings.OutSlabLength = wall.Length + 200;
            typeof(SYVENIAInsulationWallCommand).GetField("_viewModel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, viewModel);

            Call(command, "SetInsulationLayer", family, familyDoc, wall);

            // the layer: 70 thick behind the 200 wall, in its purple material with the insulation pattern
            List<Extrusion> extrusions = new FilteredElementCollector(familyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            Extrusion layer = extrusions.Single(e => e.GetData<string>(Resources.SYVENIAInsulationLayerExtrusion, "SYVENIAInsulationLayerExtrusion") != null);
            var ys = layer.Sketch.Profile.SelectMany(l => l).Select(c => c.GetEndPoint(0).Y.FeetToMm(2)).Distinct().OrderBy(y => y);
            Assert.Equal(new[] { 200, 270 }, ys);
            var material = (Material)familyDoc.GetElement(layer.LookupParameter("材质").AsElementId());
            Assert.Equal("夹心保温层", material.Name);
            Assert.Equal(3, ((FillPatternElement)familyDoc.GetElement(material.SurfacePatternId)).GetFillPattern().GetFillGrids().Count);
            Assert.Contains(extrusions, e => e.GetData<string>(Resources.SYVENIAOutSlabExtrusion, "SYVENIAOutSlabExtrusion") != null);
            // the wall's data saved on the family loaded back: the leaf's section, 60 thick behind
            // the layer, its empty edges left out
            SYVENIAWall stored = family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");
            Assert.Equal(3200, stored.OutSlab.OutSalbLength);
            Assert.Equal(4, stored.OutSlab.Profiles.Count);
            Assert.Equal(new[] { 270, 330 }, stored.OutSlab.Profiles.Select(l => l.GetEndPoint(0).Y.FeetToMm(2)).Distinct().OrderBy(y => y));
            // 2980 high less 35 at each end is 19 spacings of 150 and a last gap of 60: 21 bars
            var horizontal = stored.StraightRebars.Where(b => b.Name == "夹心保温水平分布筋").Select(b => b.Center.Z.FeetToMm(2)).OrderBy(z => z).ToList();
            Assert.Equal(21, horizontal.Count);
            Assert.Equal(new[] { 55, 115 }, horizontal.Take(2));
            Assert.Equal(2965, horizontal.Last());
            Assert.Contains(stored.StraightRebars, b => b.Name == "夹心保温竖直分布筋");
            Assert.Equal(new[] { "左侧边小口", "右侧边小口" }, stored.AntiShearGrooves.Select(g => g.Name));
        }

        /// <summary>设置夹心保温板 with the settings the window hands back, on the wall's family edited anew.</summary>
        private static void SetInsulation(Family family, SYVENIAWall wall, InsulationWallModel settings)
        {
            var command = new SYVENIAInsulationWallCommand();
            ((ICommand)command).Execute(null);
            typeof(SYVENIAInsulationWallCommand).GetField("_viewModel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, new InsulationWallViewModel { SyveniaWall = wall, Settings = settings });
            Call(command, "SetInsulationLayer", family, Host.Document.EditFamily(family), wall);
        }

        [Fact]
        public void EdgesSwitchedOffLeaveTheLayerWholeAndEachSideKeepsItsOwnEdge()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-12");
            EditWall(family, wall);
            var settings = new InsulationWallModel
            {
                OutSlabLength = 3200, OutSlabHeight = 2980, OutSlabBottomOffset = 20,
                IsSetLeftEdge = true, LeftEdge = 50, IsSetRightEdge = true, RightEdge = 30, TopEdge = 40, BottomEdge = 40
            };

            SetInsulation(family, wall, settings);

            // the leaf runs from -100 to 3100: the layer from its left edge's 50 to its right edge's 30, the whole 2980 high
            var extrusions = new FilteredElementCollector(Host.Document.EditFamily(family)).OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            Extrusion layer = extrusions.Single(e => e.GetData<string>(Resources.SYVENIAInsulationLayerExtrusion, "SYVENIAInsulationLayerExtrusion") != null);
            var xs = layer.Sketch.Profile.SelectMany(l => l).Select(c => c.GetEndPoint(0).X.FeetToMm(2)).ToList();
            Assert.Equal(new[] { -50, 3070 }, new[] { xs.Min(), xs.Max() });
            double start = layer.get_Parameter(BuiltInParameter.EXTRUSION_START_PARAM).AsDouble(), end = layer.get_Parameter(BuiltInParameter.EXTRUSION_END_PARAM).AsDouble();
            Assert.Equal(2980, System.Math.Abs(start - end).FeetToMm(2));
            // the left edge as high as the layer, from the leaf's foot
            Extrusion left = extrusions.Single(e => e.GetData<string>(Resources.SYVENIALeftExtrusion, "SYVENIALeftExtrusion") != null);
            Assert.Equal(2980, left.EndOffset.FeetToMm(2));
            Assert.All(left.Sketch.Profile.SelectMany(l => l), c => Assert.Equal(20, c.GetEndPoint(0).Z.FeetToMm(2)));
        }

        [Fact]
        public void U42sCutTheirOwnRecessesInTheLeafsEdgeAndNeedALeaf()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-13");
            var u42 = new PutBoxModel { FamilyCategory = FamilyCategory.U42, PutCount = 2, PutSpacing = "10", PutDirection = PutDirection.Right };
            var viewModel = new PutBoxViewModel { SyveniaWall = wall, LeftDistance = 60, BottomDistance = 500, Settings = u42 };
            // a wall without its outer leaf has nothing to hold a U42
            Assert.Empty(Put(family, EditWall(family, wall), "U42", viewModel));

            SetInsulation(family, wall, new InsulationWallModel { OutSlabLength = 3200, OutSlabHeight = 2980, OutSlabBottomOffset = 20, IsSetLeftEdge = true, LeftEdge = 50 });
            Document familyDoc = Host.Document.EditFamily(family);
            List<FamilyInstance> placed = Put(family, familyDoc, "U42", viewModel);

            // 60 and 70 along the leaf from -100; each recess runs from its part's left side to the edge's end at -50
            Assert.Equal(new double[] { -40, -30 }, Mms(placed, p => p.X));
            var recesses = new FilteredElementCollector(familyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Where(e => !e.IsSolid && e.EndOffset.FeetToMm(2) == 65).Select(e => e.Sketch).ToList();
            Assert.Equal(new[] { 22.5, 12.5 }, recesses.Select(k => System.Math.Round(k.Profile.SelectMany(l => l).Max(c => c.Length) * 304.8, 1)));
            // each sketched in the plane of its profile, 32.5 below its part at 480
            Assert.All(recesses, k => Assert.All(k.Profile.SelectMany(l => l), c => Assert.Equal(k.SketchPlane.GetPlane().Origin.Z, c.GetEndPoint(0).Z, 6)));
            Assert.All(recesses, k => Assert.Equal(447.5, System.Math.Round(k.SketchPlane.GetPlane().Origin.Z * 304.8, 1)));
        }

        [Fact]
        public void InsulationBarsStopAtTheLeafsEndsWhereTheSpacingDividesItExactly()
        {
            // a 2400 × 200 × 2650 wall, 30 above a 2900 level
            SYVENIAWall wall = Wall();
            wall.Length = 2400;
            wall.Height = 2650;
            wall.BottomOffset = 30;
            wall.LevelHeight = 2900;
            wall.OutSlab = new SYVENIAOutSlab();
            Document familyDoc = EditWall(PlaceAndPick(wall, "SYQ-7"), wall);
            var command = new SYVENIAInsulationWallCommand();
            // as Invoke fills it, with the spacing and the leaf's length the user gives in the window
            var viewModel = new InsulationWallViewModel { SyveniaWall = wall };
            viewModel.Settings.OutSlabBottomOffset = 30;
            viewModel.Settings.OutSlabHeight = 2900 - 30;
            viewModel.Settings.OutSlabLength = 2480;
            viewModel.Settings.OutSlabRebarSpacing = 200;
            typeof(SYVENIAInsulationWallCommand).GetField("_viewModel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, viewModel);

            using (var t = new Transaction(familyDoc, "设置夹心保温"))
            {
                t.Start();
                var points = (List<XYZ>)Call(command, "GetOutSlabPoints", wall);
                List<PlanarFace> faces = command.CreateOutSlab(familyDoc, wall, points).Last().GetFaces<PlanarFace>();
                Family rebarFamily = familyDoc.GetFamily("PC筋族", command.FamilyPath + "2020");
                command.CreateHorizontalRebars(rebarFamily, faces.GetFace(XYZ.BasisZ), wall);
                command.CreateVerticalRebars(rebarFamily, faces.GetFace(XYZ.BasisY), wall, points);
                t.Commit();
            }

            // 2870 high less 35 at each end is 14 spacings of 200: 15 bars, the lowest 35 above the leaf's bottom at 30
            var zs = wall.StraightRebars.Where(b => b.Name == "夹心保温水平分布筋").Select(b => b.Center.Z.FeetToMm(2)).ToList();
            Assert.Equal(15, zs.Count);
            Assert.Equal(65, zs.Min());
            // 2480 long less 40 at each end is 12 spacings of 200: 13 bars, the last 40 short of the leaf's end at 2380
            var xs = wall.StraightRebars.Where(b => b.Name == "夹心保温竖直分布筋").Select(b => b.Center.X.FeetToMm(2)).ToList();
            Assert.Equal(13, xs.Count);
            Assert.Equal(2340, xs.Max());
        }

        private static DxfModel DrawAndRead(string path)
        {
            using (SaveDialog.AnswerWith("剪力墙出图", path))
                ((ICommand)new SYVENIADrawingCommand()).Execute(null);
            Assert.True(File.Exists(path), "no drawing was written");
            using (var file = File.OpenRead(path))
                return new DwgReader(file).Read();
        }

        private static List<Line> Loop(params XYZ[] points) => points.Select((p, i) => Line.CreateBound(p, points[(i + 1) % points.Length])).ToList();

        /// <summary>
        /// Wall() with what each view reads: 1# bars on both faces, a 2#, a 3# over a pair of sleeves 250 high, a
        /// horizontal bar above them, a rabbet 30 deep on the inner top edge, an anti-shear groove on the left end and an
        /// outer leaf 60 thick beyond 70 of insulation, with its bars.
        /// </summary>
        private static SYVENIAWall DrawnWall()
        {
            var wall = Wall();
            wall.StraightRebars.Add(Bar("1#竖向钢筋", Mm(300, 150, 1420), XYZ.BasisZ, 2800));
            wall.StraightRebars.Add(Bar("2#竖向钢筋", Mm(600, 50, 1500), XYZ.BasisZ, 3000));
            wall.StraightRebars.Add(Bar("3#竖向钢筋", Mm(900, 150, 500), XYZ.BasisZ, 800));
            wall.StraightRebars.Add(Bar("1#水平钢筋", Mm(1500, 50, 2600), XYZ.BasisX, 3400));
            wall.StraightRebars.Add(Bar("夹心保温竖直分布筋", Mm(150, 300, 1420), XYZ.BasisZ, 2700));
            wall.StraightRebars.Add(Bar("夹心保温竖直分布筋", Mm(2850, 300, 1420), XYZ.BasisZ, 2700));
            foreach (var y in new[] { 50, 150 })
                wall.Sleeves.Add(new Sleeve { Name = "灌浆套筒", Location = Mm(900, y, 20), Height = 250, OuterDiameter = 40, InnerDiameter = 30 });
            wall.IsSetRabbet = true;
            wall.RabbetWidth = 50;
            wall.RabbetObliqueWidth = 20;
            wall.RabbetDepth = 30;
            wall.WallRabbet.ProfileLines = Loop(Mm(0, 0, 2820), Mm(0, 0, 2790), Mm(0, 50, 2790), Mm(0, 70, 2820));
            wall.AntiShearGrooves.Add(new AntiShearGroove
            {
                Name = "抗剪槽", ExternalWidth = 100, ExternalHeight = 100, Depth = 30, SlopeWidth = 20,
                Location = Mm(0, 100, 1420), HostfaceNormal = XYZ.BasisX, Normal = -XYZ.BasisX
            });
            wall.OutSlab = new SYVENIAOutSlab
            {
                OutSalbLength = 3000, OutSlabHeight = 2800, OutSlabThickness = 60, OutSlabBottomOffset = 20, InsulationLayerThickness = 70,
                Profiles = Loop(Mm(0, 270, 20), Mm(0, 330, 20), Mm(0, 330, 2820), Mm(0, 270, 2820))
            };
            return wall;
        }

        [Fact]
        public void SYVENIADrawingDrawsTheWallsShopDrawingToAFile()
        {
            PlaceAndPick(DrawnWall(), "SYQ-4");

            DxfModel model = DrawAndRead(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg"));

            var outlines = model.Entities.OfType<DxfLwPolyline>().Where(p => p.Layer.Name == XBConfig.PCBoundary && p.Vertices.Count == 4).ToList();
            Assert.Contains(outlines, p => p.Vertices.Max(v => v.Position.X) - p.Vertices.Min(v => v.Position.X) == 3000
                                           && p.Vertices.Min(v => v.Position.Y) == 20 && p.Vertices.Max(v => v.Position.Y) == 2820);
            var inserts = model.Entities.OfType<DxfInsert>().ToList();
            Assert.Contains(inserts, i => i.Layer.Name == "PC 墙 柱主筋" && i.Block.Name.StartsWith("1#竖向钢筋"));
            Assert.Contains(inserts, i => i.Layer.Name == XBConfig.PCRebarX && i.Block.Name.StartsWith("1#水平钢筋"));
            // the box in the view and in the material table
            Assert.Equal(2, inserts.Count(i => i.Layer.Name == XBConfig.PCElectricalBox && i.Block.Name == XBConfig.PC86));
            // the level and the one above, each marked
            Assert.Equal(2, inserts.Count(i => i.Block.Name == "LevelSign"));
            Assert.Equal(new double[] { 0, 3000 }, model.Entities.OfType<DxfLine>().Where(l => l.Layer.Name == "PC 轴线").Select(l => l.Start.Y).OrderBy(y => y));
            var texts = model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).ToList();
            foreach (var title in new[] { "内视图", "左视图", "俯视图", "外视图", "右视图", "外侧俯视图", "仰视图", "配筋图", "外叶板配筋图", "a部详图", "b部详图", "SYQ-4" })
                Assert.Contains(title, texts.Select(t => t.Text));
            // each section: a dimension about its own view's origin, which is 900 above the title (its middle 800 to 1200
            // above the title and within 1200 across: the neighbouring views are further off)
            var dims = model.Entities.OfType<DxfDimension>().Where(d => d.Layer.Name == XBConfig.PCDim).ToList();
            foreach (var section in "ABCDEF")
            {
                var title = texts.Single(t => t.Text == section + "-断面图").Position;
                Assert.Contains(dims, d => System.Math.Abs((d.ExtensionLine1StartPoint.X + d.ExtensionLine2StartPoint.X) / 2 - title.X) < 1200
                                           && System.Math.Abs((d.ExtensionLine1StartPoint.Y + d.ExtensionLine2StartPoint.Y) / 2 - title.Y - 1000) < 200);
            }
            // by hand on F: the section's right face (inner face) is 100 right of the title and 900 above it; the wall
            // is 200 thick, then 70 of insulation and 60 of outer leaf
            var f = texts.Single(t => t.Text == "F-断面图").Position;
            var across = dims.Where(d => d.ExtensionLine1StartPoint.Y == f.Y + 900 && d.ExtensionLine2StartPoint.Y == f.Y + 900)
                .Select(d => (d.ExtensionLine1StartPoint.X - f.X - 100, d.ExtensionLine2StartPoint.X - f.X - 100)).ToList();
            Assert.Contains((-200.0, -270.0), across);
            Assert.Contains((-270.0, -330.0), across);
        }

        [Fact]
        public void SYVENIADrawingDetailsOnlyTheAntiShearGroovesAndClearOfTheViews()
        {
            SYVENIAWall wall = DrawnWall();
            // the outer leaf's side slots are grooves too, but no view takes them
            foreach (var (name, x) in new[] { ("左侧边小口", 0), ("右侧边小口", 3000) })
                wall.AntiShearGrooves.Add(new AntiShearGroove
                {
                    Name = name, ExternalWidth = 15, ExternalHeight = 2830, Depth = 10, SlopeWidth = 5,
                    Location = Mm(x, 270, 20), HostfaceNormal = x == 0 ? -XYZ.BasisX : XYZ.BasisX, Normal = x == 0 ? XYZ.BasisX : -XYZ.BasisX
                });
            PlaceAndPick(wall, "SYQ-9");

            DxfModel model = DrawAndRead(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg"));

            var titles = model.Entities.OfType<DxfText>().Where(t => t.Layer.Name == XBConfig.PCText).ToList();
            var details = titles.Where(t => t.Text == "a部详图" || t.Text == "b部详图").Select(t => t.Position).ToList();
            Assert.Equal(2, details.Count);
            // each detail's frame (1500 wide, 1700 high, its title 400 below its middle) holds no bar of the views
            foreach (var bar in model.Entities.OfType<DxfInsert>().Where(i => i.Block.Name.Contains("#") || i.Block.Name.StartsWith("夹心保温")))
                Assert.DoesNotContain(details, d => System.Math.Abs(bar.InsertionPoint.X - d.X) < 750 && System.Math.Abs(bar.InsertionPoint.Y - d.Y - 400) < 850);
        }

        [Fact]
        public void SYVENIADrawingDrawsAWallWithoutA2Bar()
        {
            SYVENIAWall wall = DrawnWall();
            wall.StraightRebars.RemoveAll(b => b.Name == "2#竖向钢筋");
            PlaceAndPick(wall, "SYQ-11");

            DxfModel model = DrawAndRead(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg"));

            Assert.Contains("SYQ-11", model.Entities.OfType<DxfText>().Select(t => t.Text));
        }

        [Fact]
        public void SYVENIADrawingPassesOverAnInstanceThatIsNotASYVENIAWall()
        {
            Family family = PlaceAndPick(DrawnWall(), "SYQ-6");
            FamilyInstance wall = new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Family == family);
            var stair = new FamilyInstance(new FamilySymbol(new Family(Host.Document) { Name = "楼梯" })) { Name = "楼梯" };
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { stair.Id, wall.Id });

            DxfModel model = DrawAndRead(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg"));

            Assert.Contains("SYQ-6", model.Entities.OfType<DxfText>().Select(t => t.Text));
        }

        [Fact]
        public void TheUpdaterKeepsAnEmbeddedBoxsHeightAboveTheWallsBottom()
        {
            SYVENIAWall wall = Wall();
            Family family = PlaceAndPick(wall, "SYQ-8");
            var viewModel = new PutBoxViewModel
            {
                SyveniaWall = wall, LeftDistance = 400, BottomDistance = 1100,
                Settings = new PutBoxModel { FamilyCategory = FamilyCategory.Box86, PutCount = 3, PutSpacing = "600,450", PutDirection = PutDirection.Right }
            };

            Put(family, EditWall(family, wall), "86Box", viewModel);
            // the command keeps the wall's data with the family; then the family is edited again
            Document familyDoc = Host.Document.EditFamily(family);
            using (var t = new Transaction(familyDoc, "竖向钢筋"))
            {
                t.Start();
                PlaceBar(familyDoc, "SYVENIA_VRebar1", Mm(800, 150, 1000), XYZ.BasisZ, 900, 1900);
                t.Commit();
            }

            // the updater rebuilds the boxes from the family's instances
            SYVENIAWall stored = familyDoc.OwnerFamily.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");
            Assert.Equal(new[] { 400, 1000, 1450 }, stored.ElectricalBoxs.Select(b => b.Left).OrderBy(x => x));
            Assert.All(stored.ElectricalBoxs, b => Assert.Equal(1100, b.Bottom));
        }

        [Fact]
        public void TheUpdaterRebuildsTheBoxesOfAWallWithoutStraightBars()
        {
            SYVENIAWall wall = Wall();
            wall.StraightRebars.Clear();
            Family family = PlaceAndPick(wall, "SYQ-14");
            Put(family, EditWall(family, wall), "86Box", new PutBoxViewModel { SyveniaWall = wall, LeftDistance = 400, BottomDistance = 1100, Settings = new PutBoxModel { PutCount = 2, PutSpacing = "600", PutDirection = PutDirection.Right } });

            // the family edited again: no bar to take a type from, the boxes rebuilt from the family
            Document familyDoc = Host.Document.EditFamily(family);
            using (var t = new Transaction(familyDoc, "竖向钢筋"))
            {
                t.Start();
                PlaceBar(familyDoc, "SYVENIA_VRebar1", Mm(800, 150, 1000), XYZ.BasisZ, 900, 1900);
                t.Commit();
            }
            SYVENIAWall stored = familyDoc.OwnerFamily.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");
            Assert.Empty(stored.StraightRebars);
            Assert.Equal(new[] { 400, 1000 }, stored.ElectricalBoxs.Select(b => b.Left).OrderBy(x => x));
        }

        [Fact]
        public void TheUpdaterRebuildsTheStoredBarsFromTheFamilysRebarInstances()
        {
            SYVENIAWall wall = Wall();
            Document familyDoc = EditWall(PlaceAndPick(wall, "SYQ-5"), wall);

            using (var t = new Transaction(familyDoc, "竖向钢筋"))
            {
                t.Start();
                PlaceBar(familyDoc, "SYVENIA_VRebar1", Mm(800, 150, 1000), XYZ.BasisZ, 900, 1900).LookupParameter("右侧弯钩").Set(1);
                t.Commit();
            }

            // the 1# bars are rebuilt from the family's instances, the new one with its hook
            SYVENIAWall stored = familyDoc.OwnerFamily.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");
            Assert.Equal(2, stored.StraightRebars.Count(b => b.Name == "1#竖向钢筋"));
            StraightRebar rebuilt = stored.StraightRebars.Single(b => b.Name == "1#竖向钢筋" && b.EndHook.Angle != 0);
            Assert.Equal(2800, rebuilt.Length);
            Assert.Equal(12, rebuilt.Diameter);
            Assert.True(rebuilt.Center.IsAlmostEqualTo(Mm(800, 150, 1500), 1e-6));
            Assert.Equal(new double[] { 0, 135 }, new[] { rebuilt.StartHook.Angle, rebuilt.EndHook.Angle });
            Assert.Single(stored.StraightRebars, b => b.Name == "1#水平钢筋");
        }
    }
}
