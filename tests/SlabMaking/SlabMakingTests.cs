/*
 * Checks the floor split and multi-copy commands by running their work after the window directly
 * on floors built in the shared host document. PickedFloor makes a rectangular floor further along
 * X each call and selects it. Split runs the command's Execute, then invokes the private
 * CreatePCSlabs with the given settings and the floor's bottom edges. SlabFamilies recognises slab
 * families only by the PCSlab data stored on them, so each test compares the families present
 * before and after to find the ones it made. Assertions read the stored data and the placed
 * instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorMultiCopy;
using solraLor.XB.App.PCB.FloorMultiCopy.ViewModels;
using solraLor.XB.App.PCB.FloorSpliting;
using solraLor.XB.App.PCB.FloorSpliting.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.CommonUtils;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.SlabMaking
{
    public class SlabMakingTests
    {
        /// <summary>
        /// Binding flags for the private instance methods invoked by reflection below.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>Each test's floor stands apart from the others in the shared document.</summary>
        private static double _nextX;

        /// <summary>
        /// Millimetre X and Y converted to feet, at Z 0.
        /// </summary>
        private static XYZ Mm(double x, double y) => new XYZ(x.MmToFeet(), y.MmToFeet(), 0);

        /// <summary>A floor length × width (mm, along X and Y), 120 thick, its top offset from a level of its own; picked.</summary>
        internal static Floor PickedFloor(int length, int width, int offset = 0)
        {
            Host.Start();
            Document doc = Host.Document;
            // Keeps an existing active view, so the later hidden-in-view check uses the same view
            // every test.
            doc.ActiveView = doc.ActiveView ?? new View3D(doc);
            // Each call adds a new level named "F1" at elevation 10.
            var level = new Level(doc) { Name = "F1", Elevation = 10 };
            // _nextX is added to in raw feet, not millimetres: 100 feet is about 30480 mm, more
            // than the 6000 mm longest floor here, so floors from different tests never overlap.
            XYZ o = new XYZ(_nextX += 100, 0, 0);
            // Corners go round from o: along X by length, then Y by width, then back.
            XYZ[] corners = { o, o + Mm(length, 0), o + Mm(length, width), o + Mm(0, width) };
            var profile = new CurveArray();
            for (int i = 0; i < 4; i++)
                profile.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
            // The thickness is 120 mm; offset is the top's offset from the level, also converted
            // from millimetres.
            var floor = new Floor(doc, profile, level, 120.0.MmToFeet(), offset.MmToFeet());
            // The floor is selected so the split command's pick finds it.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { floor.Id });
            return floor;
        }

        /// <summary>
        /// A family counts as a slab family only if it holds non-null "pcFloorData" under
        /// ExternalGuid.
        /// </summary>
        private static List<Family> SlabFamilies() => new FilteredElementCollector(Host.Document).OfClass(typeof(Family)).Cast<Family>()
            .Where(f => f.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") != null).ToList();

        /// <summary>
        /// Runs 楼板拆分 as the ribbon does (under Mono it stops at its window, whose failure its own
        /// catch takes), then the work after the window with the settings the window hands back, on
        /// the floor's bottom edges as the command reads them. Returns the slab families made.
        /// </summary>
        internal static List<Family> Split(Floor floor, SplitViewModel settings)
        {
            // This snapshot is taken before anything runs, so the result below holds only families
            // made by this call.
            var before = SlabFamilies();
            var command = new PCSlabSplitCommand();
            ((ICommand)command).Execute(null);
            // Execute alone must add no slab family; the slabs come only from CreatePCSlabs.
            Assert.Equal(before.Count, SlabFamilies().Count);

            // Casts every bottom-face edge to Line, so a floor with a curved edge would throw
            // here.
            List<Line> elemLines = floor.GetFaces<PlanarFace>().GetFace(-XYZ.BasisZ).GetFaceEdges().Cast<Line>().ToList();
            List<XYZ> pts = elemLines.GetRectangleVertexPoints();
            List<Line> lines = pts.GetPoints2Lines();
            pts.Sort(new XYZComparer());
            // Keeps the lines whose Distance to the first point in XYZComparer order is under
            // 0.01, longest first. edges[0] and edges[1] are therefore the long and short sides at
            // that corner. For 6000 × 2000, that is the 6000 side and then the 2000 side.
            var edges = lines.OrderByDescending(a => a.ApproximateLength).Where(b => b.Distance(pts.First()) < 0.01).ToList();
            object result = typeof(PCSlabSplitCommand).GetMethod("CreatePCSlabs", Private).Invoke(command,
                new object[] { new PCSlabSplitViewModel { Settings = settings }, floor, elemLines, lines, edges[0], edges[1] });
            // Settings reach CreatePCSlabs wrapped in a PCSlabSplitViewModel, as the window would
            // hand them back.
            Assert.Equal(Result.Succeeded, result);
            // Ordered by element id, so slabs[0] is the first one made; the position checks depend
            // on this order.
            return SlabFamilies().Except(before).OrderBy(f => f.Id).ToList();
        }

        private static PCSlab Stored(Family family) => family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");

        private static List<FamilyInstance> InstancesOf(Family family) => new FilteredElementCollector(Host.Document)
            .OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Symbol.Family == family).ToList();

        /// <summary>
        /// The instance's X in millimetres, through FeetToMm(2), so positions can be subtracted
        /// exactly.
        /// </summary>
        private static double X(FamilyInstance instance) => ((LocationPoint)instance.Location).Point.X.FeetToMm(2);

        [Fact]
        public void SplitMakesSlabFamiliesWithTheirDataAndRebarAndPlacesAnInstanceOfEach()
        {
            Floor floor = PickedFloor(6000, 2000);

            // Leve_Start is set to 2 so the last assertion can show the settings were saved.
            List<Family> slabs = Split(floor, new SplitViewModel { Leve_Start = 2 });

            // 6000 and the 10 embedded at each end, less one 300 lap: two slabs of 2860 along X
            Assert.Equal(2, slabs.Count);
            foreach (Family family in slabs)
            {
                PCSlab slab = Stored(family);
                Assert.Equal("PCB" + slab.Name, family.Name);
                // The width 2020 is the 2000 plus 10 embedded on each side, in the same way as the
                // length.
                Assert.Equal(new[] { 2860, 2020, 60 }, new[] { slab.Length, slab.Width, slab.Thickness });
                Assert.Contains(slab.Rebars, r => r.Name == "X方向钢筋");
                Assert.Contains(slab.Rebars, r => r.Name == "Y方向钢筋");
                Assert.NotEmpty(slab.TrussRebars);
                Assert.NotEmpty(slab.Profiles);
                Assert.Single(InstancesOf(family));
            }
            // no supports here: the X bars stop a cover (15) short of the free end and reach 300 - 10 past the joint
            Assert.Equal(new[] { -15, 290 }, new[] { Stored(slabs[0]).LeftRebarExtendLength, Stored(slabs[0]).RightRebarExtendLength });
            // The second slab starts one slab length plus the 300 lap after the first.
            Assert.Equal(2860 + 300, X(InstancesOf(slabs[1]).Single()) - X(InstancesOf(slabs[0]).Single()));
            // The split floor is hidden in the active view.
            Assert.True(floor.IsHidden(Host.Document.ActiveView));
            // The settings used are saved on the project document under FloorModelingGuid, keyed
            // by the command's name.
            Assert.Equal(2, Host.Document.GetData<SplitViewModel>(Resources.FloorModelingGuid, nameof(PCSlabSplitCommand)).Leve_Start);
        }

        [Fact]
        public void ASlabOfAFloorRaisedAboveItsLevelSitsOnTheFloorsBottom()
        {
            // The floor's top is 100 above its level.
            Family family = Split(PickedFloor(3000, 1200, 100), new SplitViewModel()).Single();

            // the floor's top 100 above the level, its bottom 120 lower
            Assert.Equal(100 - 120, InstancesOf(family).Single().LookupParameter("偏移量").AsDouble().FeetToMm(2));
        }

        [Fact]
        public void AFloorUnder4500By3000IsOneSlabAndSingleDirectionSlabsTouchWithAChamferAtEachJoint()
        {
            PCSlab whole = Stored(Split(PickedFloor(4000, 2000), new SplitViewModel()).Single());
            // 4000 + 20 and 2000 + 20: one slab, with no chamfer.
            Assert.Equal(new[] { 4020, 2020 }, new[] { whole.Length, whole.Width });
            Assert.Empty(whole.Chamfers);

            // no lap between single direction slabs: 6020 in two of 3010, side by side
            List<Family> slabs = Split(PickedFloor(6000, 2000), new SplitViewModel { SlabCategory = PCSlabCategory.Single });
            // 6000 + 20 = 6020, halved with no lap, gives 3010 each.
            Assert.Equal(new[] { 3010, 3010 }, slabs.Select(f => Stored(f).Length));
            Assert.Equal(3010, X(InstancesOf(slabs[1]).Single()) - X(InstancesOf(slabs[0]).Single()));
            Assert.All(slabs, f => Assert.Single(Stored(f).Chamfers));
            // Single direction slabs' bars have no hook angle at either end.
            Assert.All(slabs, f => Assert.DoesNotContain(Stored(f).Rebars, r => r.StartHook.Angle != 0 || r.EndHook.Angle != 0));
        }

        [Fact]
        public void MultiCopyMakesANewFamilyAndInstanceForEachPickedSlabOnTheLevelAskedFor()
        {
            List<Family> slabs = Split(PickedFloor(6000, 2000), new SplitViewModel());
            var picked = slabs.Select(f => InstancesOf(f).Single()).ToList();
            // Both slabs' instances are picked, in the same order as slabs.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(picked.Select(i => i.Id).ToList());
            // The target level for the copies, added after the split so it is not the floor's own
            // level.
            var level = new Level(Host.Document) { Name = "F2", Elevation = 20 };
            var before = SlabFamilies();

            var command = new FloorMultiCopyCommand();
            ((ICommand)command).Execute(null);
            // As with the split, Execute alone makes no family.
            Assert.Equal(before.Count, SlabFamilies().Count);
            var model = new MultiCopyViewModel { SelectedLevelId = level.Id.IntegerValue, PrefixName = "F2-PCB", IsConfirm = true };
            // CopySlabs takes the command data, the window's model, the picked instances and a
            // string, passed here empty.
            object[] args = { new ExternalCommandData { Application = Host.Application }, model, picked, "" };
            Assert.Equal(Result.Succeeded, typeof(FloorMultiCopyCommand).GetMethod("CopySlabs", Private).Invoke(command, args));

            List<Family> copies = SlabFamilies().Except(before).OrderBy(f => f.Id).ToList();
            // The copies are named with the prefix plus each source slab's Name, in the same
            // order.
            Assert.Equal(slabs.Select(f => "F2-PCB" + Stored(f).Name), copies.Select(f => f.Name));
            for (int i = 0; i < copies.Count; i++)
            {
                FamilyInstance copy = InstancesOf(copies[i]).Single();
                Assert.Same(level, copy.Level);
                // A copy keeps its source's X; this relies on both lists being in creation order.
                Assert.Equal(X(picked[i]), X(copy));
                Assert.Equal("F2-PCB", Stored(copies[i]).Prefix);
                Assert.Equal(Stored(slabs[i]).Rebars.Count, Stored(copies[i]).Rebars.Count);
            }
        }

        [Fact]
        public void AddingABarInASlabsFamilyOrDeletingItKeepsTheStoredBarsInStepAndTurningTheSlabTakesThem()
        {
            Family family = Split(PickedFloor(3000, 1200), new SplitViewModel()).Single();
            // Opens the slab's family document for editing.
            Document familyDoc = Host.Document.EditFamily(family);
            FamilySymbol bar = familyDoc.GetFamily("叠合板底筋钢筋族", new PCSlabSplitCommand().FamilyPath + "2020").GetFamilySymbolIds()
                .Select(familyDoc.GetElement).Cast<FamilySymbol>().Single();

            FamilyInstance added;
            using (var transaction = new Transaction(familyDoc, "布筋"))
            {
                transaction.Start();
                added = familyDoc.FamilyCreate.NewFamilyInstance(Mm(500, 300), bar, XYZ.BasisX, null, StructuralType.NonStructural);
                // Lengths of 400 + 600 give the stored 1000; radius 5 gives diameter 10.
                added.LookupParameter("左侧长度").Set(400.0.MmToFeet());
                added.LookupParameter("右侧长度").Set(600.0.MmToFeet());
                added.LookupParameter("钢筋半径").Set(5.0.MmToFeet());
                transaction.Commit();
            }
            string id = added.Id.ToString();
            // The test never sets RebarData. The commit is expected to have written the bar's id
            // on it and listed the bar in the family's stored data.
            Assert.Equal(id, added.GetData<string>(Resources.RebarGuid, "RebarData"));
            StraightRebar stored = Stored(familyDoc.OwnerFamily).Rebars.Single(r => r.ID == id);
            Assert.Equal(new[] { 1000, 10 }, new[] { stored.Length, stored.Diameter });

            // back in the project, turning the slab's instance takes the bars of the family last edited
            using (var transaction = new Transaction(Host.Document, "旋转"))
            {
                transaction.Start();
                FamilyInstance slab = InstancesOf(family).Single();
                XYZ at = ((LocationPoint)slab.Location).Point;
                // Turns the instance 0.5 radians about a vertical axis through its own location
                // point.
                ElementTransformUtils.RotateElement(Host.Document, slab.Id, Line.CreateBound(at, at + XYZ.BasisZ), 0.5);
                transaction.Commit();
            }
            // The family has not been loaded back yet, so the bar seen here comes from the family
            // document last edited.
            Assert.Contains(Stored(family).Rebars, r => r.ID == id);

            using (var transaction = new Transaction(familyDoc, "删除钢筋"))
            {
                transaction.Start();
                familyDoc.Delete(added.Id);
                transaction.Commit();
            }
            // Loading the family back after the delete is what removes the bar from the stored
            // data.
            familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());
            Assert.DoesNotContain(Stored(family).Rebars, r => r.ID == id);
        }
    }
}
