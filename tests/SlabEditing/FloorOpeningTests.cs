using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorOpening;
using solraLor.XB.App.PCB.FloorOpening.ViewModel;
using solraLor.XB.App.PCB.FloorSpliting.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using XB.Tests.SlabMaking;
using XB.Tests.Support;
using Xunit;
using static XB.Tests.SlabEditing.Slab;

namespace XB.Tests.SlabEditing
{
    public class FloorOpeningTests
    {
        /// <summary>
        /// FloorOpeningCommand clicked as the ribbon does (under Mono its Invoke, which names its window,
        /// stops there once it has taken the project document), then its work after the window with the
        /// view model the window hands back. Returns the opening's void extrusion, or null where none was made.
        /// </summary>
        private static Extrusion Open(Slab slab, FloorOpeningModel settings, double left, double bottom)
        {
            var command = Command<FloorOpeningCommand>(slab);
            ((ICommand)command).Execute(null);
            var vm = new FloorOpeningViewModel { PcSlab = slab.Data, Settings = settings, LeftDistance = left, BottomDistance = bottom };
            Call(command, "CreateOpening", slab.FamilyDoc, slab.Family, vm, vm);
            return new FilteredElementCollector(slab.FamilyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().SingleOrDefault(e => !e.IsSolid);
        }

        private static List<Line> Lines(Slab slab, string family) => slab.Bars(family).Select(b =>
        {
            if (b.Location is LocationCurve c) return (Line)c.Curve;
            XYZ p = ((LocationPoint)b.Location).Point;
            return Line.CreateBound(p - b.HandOrientation * b.LookupParameter("左侧长度").AsDouble(), p + b.HandOrientation * b.LookupParameter("右侧长度").AsDouble());
        }).ToList();

        [Fact]
        public void ARectangularOpeningCutsTheBarsAndTheTrussItCrossesAndIsKeptInTheSlabData()
        {
            Slab slab = Make("DBS-O1");
            var settings = new FloorOpeningModel { RectangleSize = { Length = 300, Width = 300 } };

            // 300 × 300 from (1300, 400): the X bar at Y 600, the Y bar at X 1500 and the truss at Y 450 cross it
            Extrusion opening = Open(slab, settings, 1300, 400);

            Assert.False(opening.IsSolid);
            // the slab data is stored on the family loaded back, the settings on the document under the command's name
            PCSlab stored = slab.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
            RectangleOpening kept = Assert.Single(stored.RectangleOpenings);
            Assert.Equal((opening.Id.ToString(), 1300, 400, 300, 300), (kept.ID, kept.Left, kept.Bottom, kept.Length, kept.Width));
            Assert.Equal(kept.ID, opening.GetData<RectangleOpening>(Resources.OpeningGuid, "OpeningData").ID);
            Assert.Equal(JsonConvert.SerializeObject(settings), JsonConvert.SerializeObject(Host.Document.GetData<FloorOpeningModel>(Resources.FloorOpeningGuid, nameof(FloorOpeningCommand))));
            // each crossed bar becomes two, ending the cover short of the hole; none passes through it; two 12 mm bars run along each side
            List<Line> bars = Lines(slab, "叠合板底筋钢筋族");
            Assert.Equal(10 + 8, bars.Count);
            Assert.Equal(8, slab.Bars().Count(b => b.LookupParameter("钢筋半径").AsDouble().FeetToMm() == 6));
            Assert.Equal(bars.Count, stored.Rebars.Count);
            Assert.DoesNotContain(bars, b => PcbFloorUitils.IsInPolygon(b.CenterPoint(), opening.GetExtrusionProfiles().LineToPoints()));
            Assert.Contains(bars, b => b.GetEndPoint(1).IsAlmostEqualTo(Mm(1300 - 15, 600, 20)));
            // the truss is cut in two at the hole, each piece a whole number of 100 mm; two more are added beside the hole
            List<Line> trusses = Lines(slab, "参数化桁架筋");
            Assert.Equal(2 + 2, trusses.Count);
            Assert.All(trusses, t => Assert.Equal(0, t.Length.FeetToMm() % 100));
            Assert.Equal(trusses.Count, stored.TrussRebars.Count);
        }

        /// <summary>
        /// 楼板拆分 of a 3000 × 1200 floor makes one 3020 × 1220 slab: X bars 19 above its bottom, Y bars
        /// 27 (8 mm), trusses 3000 long at Y 310 and 910. The opening, 300 × 300 from (1300, 200), cuts
        /// the truss at 310; with 添加加强筋 it gets 12 mm bars round it and a truss 300 above it.
        /// </summary>
        [Fact]
        public void AnOpeningInASplitSlabGetsItsBarsAtTheBottomBarsHeightsAndATrussAsLongAsTheLongest()
        {
            Family family = SlabMakingTests.Split(SlabMakingTests.PickedFloor(3000, 1200), new SplitViewModel()).Single();
            Document doc = Host.Document.EditFamily(family);
            var slab = new Slab { Family = family, FamilyDoc = doc, Data = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") };
            slab.Body = new FilteredElementCollector(doc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Single(e => e.IsSolid);
            var settings = new FloorOpeningModel { NeedEnhance = true };
            Open(slab, settings, 1300, 200);
            PCSlab stored = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");

            // the X layer below the Y layer: the 12 mm bars keep to its face, (12 - 8) / 2 lower, the Y bars' (12 - 8) / 2 higher
            var added = stored.Rebars.Where(r => r.Name.EndsWith("辅强钢筋")).Select(r => (r.Name, r.Center.Z.FeetToMm())).Distinct();
            Assert.Equal(new[] { ("X方向辅强钢筋", 19 - 2), ("Y方向辅强钢筋", 27 + 2) }, added.OrderBy(a => a.Name));
            // the new truss 100 and its width (80) above the hole, as long as the longest truss, not the cut one's pieces
            TrussRebar truss = stored.TrussRebars.Last();
            Assert.Equal((500 + 100 + 80, 3000), (truss.Center.Y.FeetToMm(), truss.Length));
        }

        [Fact]
        public void ACircularOpeningIsKeptWithItsCentreOneRadiusInAndCutsTheBarThroughIt()
        {
            Slab slab = Make("DBS-O2");

            Extrusion opening = Open(slab, new FloorOpeningModel { OpeningType = ShapeType.Circle, CircleSize = { Radius = 100 }, NeedEnhance = false }, 1150, 500);

            CircleOpening kept = Assert.Single(slab.Data.CircleOpenings);
            Assert.Empty(slab.Data.RectangleOpenings);
            Assert.True(new XYZ(kept.Location.X, kept.Location.Y, kept.Location.Z).IsAlmostEqualTo(Mm(1250, 600)));
            Arc edge = Assert.IsType<Arc>(Assert.Single(opening.GetExtrusionProfiles()));
            Assert.Equal(100, edge.Radius.FeetToMm());
            // only the X bar at Y 600 meets the circle
            Assert.Equal(9, slab.Bars().Count);
            Assert.Single(slab.Bars(), b => b.HandOrientation.IsAlmostEqualTo(XYZ.BasisX) && ((LocationPoint)b.Location).Point.X < 1150.0.MmToFeet());
        }

        [Fact]
        public void AnOpeningIsMadeInASlabWhoseLongSideRunsAlongY()
        {
            Family family = SlabMakingTests.Split(SlabMakingTests.PickedFloor(1200, 3000), new SplitViewModel()).Single();
            var slab = new Slab { Family = family, FamilyDoc = Host.Document.EditFamily(family), Data = family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData") };

            // left is measured along X (1220 across), bottom along Y (3020 long)
            Assert.NotNull(Open(slab, new FloorOpeningModel { NeedEnhance = false }, 300, 2000));
            Assert.Single(family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").RectangleOpenings);
        }

        [Fact]
        public void TheTrussesBesideAnOpeningAreStoredWithTheirBarsDiameters()
        {
            Slab slab = Make("DBS-O5");

            Open(slab, new FloorOpeningModel(), 1300, 400);

            // the truss's bars of radius 4 (top) and 3 (bottom, sides)
            var stored = slab.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").TrussRebars;
            Assert.Equal(4, stored.Count);
            Assert.All(stored, t => Assert.Equal((8, 6, 6), (t.TopDiameter, t.BottomDiameter, t.ObliqueDiameter)));
        }

        [Fact]
        public void AnOpeningOffTheSlabMakesNothing()
        {
            Slab slab = Make("DBS-O3");

            Assert.Null(Open(slab, new FloorOpeningModel(), 3100, 400));

            Assert.Empty(slab.Data.RectangleOpenings);
            Assert.Equal(8, slab.Bars().Count);
        }

        [Fact]
        public void OnlyAnInstanceOfAFamilyHoldingSlabDataCanBePicked()
        {
            Slab slab = Make("DBS-O4");
            // the pick's filter, a lambda of the command's
            var filter = typeof(FloorOpeningCommand).GetNestedTypes(System.Reflection.BindingFlags.NonPublic)
                .SelectMany(t => t.GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                .Single(m => m.ReturnType == typeof(bool) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(Element) }));
            object lambdas = filter.DeclaringType.GetField("<>9").GetValue(null);
            bool Allows(Element e) => (bool)filter.Invoke(lambdas, new object[] { e });

            Assert.True(Allows(slab.Instance));
            Assert.False(Allows(new FamilyInstance(new FamilySymbol(new Family(Host.Document) { Name = "柱" }))));
            Assert.False(Allows(new Wall(Host.Document)));
            // a family document that is not a slab's is refused as well
            Assert.True(slab.FamilyDoc.IsPcFloorFamily());
            Assert.False(Host.Application.Application.NewFamilyDocument(System.IO.Path.Combine(new FloorOpeningCommand().FamilyPath + "2020", "公制常规模型.rft")).IsPcFloorFamily());
        }
    }
}
