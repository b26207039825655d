using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Point = System.Windows.Point;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.FloorAddedRebar;
using solraLor.XB.App.PCB.FloorAddedRebar.Shapes;
using solraLor.XB.App.PCB.FloorAddedRebar.ViewModels;
using solraLor.XB.App.PCB.FloorCutChip;
using solraLor.XB.App.PCB.FloorCutChip.ViewModel;
using solraLor.XB.App.PCB.FloorPutBox;
using solraLor.XB.App.PCB.FloorPutBox.ViewModel;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using Xunit;
using static XB.Tests.SlabEditing.Slab;
using Line = Autodesk.Revit.DB.Line;

namespace XB.Tests.SlabEditing
{
    /// <summary>The corner notch, the 86 box and the added bars, each through its command's work after its window.</summary>
    public class SlabPartsTests
    {
        private static XYZ Start(FamilyInstance bar) => ((LocationPoint)bar.Location).Point - bar.HandOrientation * bar.LookupParameter("左侧长度").AsDouble();
        private static XYZ End(FamilyInstance bar) => ((LocationPoint)bar.Location).Point + bar.HandOrientation * bar.LookupParameter("右侧长度").AsDouble();

        [Fact]
        public void ACornerNotchIsCutThroughTheSlabAndTheBarsItCrossesStopTheCoverShortOfIt()
        {
            Slab slab = Make("DBS-C1");
            var command = Command<FloorCutChipCommand>(slab);
            ((ICommand)command).Execute(null);

            // the right corner at Y 0, 600 × 400, its bars cut off, as the window hands it back
            Call(command, "CutChips", new FloorCutChipViewModel { PcSlab = slab.Data, Settings = { RightTopShow = true, RightTopLength = 600, RightTopWidth = 400 } }, slab.FamilyDoc, slab.Family);

            Extrusion notch = new FilteredElementCollector(slab.FamilyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Single(e => !e.IsSolid);
            Assert.Equal("RightTop", notch.GetData<string>(Resources.CutChipGuid, "CutChipData"));
            Assert.Equal(60, notch.EndOffset.FeetToMm());
            Assert.Equal(new[] { 2400, 3000 }, notch.GetExtrusionProfiles().Select(c => c.GetEndPoint(0).X.FeetToMm()).Distinct().OrderBy(x => x));
            // the slab data, with the notch, is stored on the family loaded back
            PCSlab stored = slab.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
            RectangleOpening kept = Assert.Single(stored.RectangleOpenings);
            Assert.Equal((notch.Id.ToString(), 2400, 0, 600, 400), (kept.ID, kept.Left, kept.Bottom, kept.Length, kept.Width));
            // its corner, which the window reads back to show the notch when the command is run again
            Assert.Equal(OpeningPosition.RightTop, kept.Position);

            // the X bar at Y 300 and the Y bar at X 2500 are shortened; the six others stand as they were
            List<FamilyInstance> bars = slab.Bars();
            Assert.Equal(8, bars.Count);
            Assert.Equal(8, stored.Rebars.Count);
            Assert.Contains(bars, b => Start(b).IsAlmostEqualTo(Mm(15, 300, 20)) && End(b).IsAlmostEqualTo(Mm(2400 - 15, 300, 20)));
            Assert.Contains(bars, b => Start(b).IsAlmostEqualTo(Mm(2500, 400 + 15, 28)) && End(b).IsAlmostEqualTo(Mm(2500, 1185, 28)));
            Assert.Equal(6, bars.Count(b => new[] { 1485, 585 }.Contains(b.LookupParameter("左侧长度").AsDouble().FeetToMm())));
        }

        /// <summary>放置86线盒 run as the ribbon does (under Mono it stops at its window), then its work after the window.</summary>
        private static object PutBox(Slab slab, double left, double bottom)
        {
            var command = Command<PutBoxCommand>(slab);
            ((ICommand)command).Execute(null);
            return Call(command, "PlaceBox", new PutBoxViewModel { PcSlab = slab.Data, LeftDistance = left, BottomDistance = bottom }, slab.Family, slab.FamilyDoc);
        }

        [Fact]
        public void ATrussTheNotchOnlyClipsAtItsEdgeIsRebuiltOnItsOwnLine()
        {
            Slab slab = Make("DBS-C2");
            // the truss at Y 310 and 100 wide: a 400 × 300 notch at the right corner meets its edge (Y 260), not its line
            FamilyInstance truss = slab.Bars("参数化桁架筋").Single();
            truss.Location = new LocationCurve { Curve = Line.CreateBound(Mm(100, 310), Mm(2900, 310)) };
            truss.LookupParameter("桁架筋总宽").Set(100.0.MmToFeet());
            var command = Command<FloorCutChipCommand>(slab);
            var chip = new CutChipData { MarkPosition = "RightTop", DistanceToLeft = 3000 - 400, Length = 400, Width = 300, ChipMode = CutChipMode.Truncation };
            var edges = slab.Body.GetFaces().ToList().GetFace(-XYZ.BasisZ).GetFaceEdges().OfType<Line>().ToList();

            using (var t = new Transaction(slab.FamilyDoc, "楼板缺口"))
            {
                t.Start();
                chip.NeedCurves = ((Extrusion)Call(command, "CreateExtrusion", slab.FamilyDoc, chip, edges, 60)).GetExtrusionProfiles();
                var cutEdges = PcbFloorUitils.GetCutedExtrusionProfiles(slab.Body.GetExtrusionProfiles().OfType<Line>().ToList(), chip.NeedCurves.OfType<Line>().ToList());
                Call(command, "DealTrussRebars", slab.FamilyDoc, chip.NeedCurves, cutEdges);
                t.Commit();
            }

            // the piece left of the notch, from 100 to 2600, on the truss's line
            var line = (Line)((LocationCurve)slab.Bars("参数化桁架筋").Single().Location).Curve;
            Assert.True(line.GetEndPoint(0).IsAlmostEqualTo(Mm(100, 310)) && line.GetEndPoint(1).IsAlmostEqualTo(Mm(2600, 310)));
            Assert.Equal(310, slab.Data.TrussRebars.Single().Center.Y.FeetToMm(2));
        }

        [Fact]
        public void The86BoxIsPlacedOnTheSlabAtItsDistancesAndKeptInTheSlabData()
        {
            Slab slab = Make("DBS-B1");

            Assert.Equal(Result.Succeeded, PutBox(slab, 500, 300));

            FamilyInstance box = Assert.Single(slab.Bars("86Box"));
            Assert.Equal("楼板86线盒", box.Symbol.Name);
            Assert.Equal(60, box.Symbol.LookupParameter("楼板厚度").AsDouble().FeetToMm());
            Assert.True(box.Symbol.IsActive);
            Assert.True(((LocationPoint)box.Location).Point.IsAlmostEqualTo(Mm(500, 300)));
            // the family is loaded back and the slab data with the box written on it
            Assert.True(slab.FamilyDoc.IsClosed);
            ElectricalBox kept = Assert.Single(slab.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").ElectricalBoxs);
            Assert.Equal((box.Id.IntegerValue.ToString(), "86线盒", 500, 300), (kept.ID, kept.Name, kept.Left, kept.Bottom));
        }

        [Fact]
        public void NoBoxIsPlacedOutsideTheSlab()
        {
            Slab slab = Make("DBS-B2");

            Assert.Equal(Result.Failed, PutBox(slab, 500, 1300));

            Assert.Empty(slab.Bars("86Box"));
            Assert.False(slab.FamilyDoc.IsClosed);
            Assert.Empty(slab.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").ElectricalBoxs);
        }

        /// <summary>FloorAddedRebarCommand's work on the lines its window's AddRebarShape drew, in canvas millimetres.</summary>
        private static List<FamilyInstance> AddBars(Slab slab, EnumRebarDirection direction, params MyLine[] lines)
        {
            var command = Command<FloorAddedRebarCommand>(slab);
            var vm = new AddedRebarViewModel { PcSlab = slab.Data, MaxBottomLength = 100, Settings = new AddedRebarModel { RebarDirection = direction, Diameter = 12 } };
            var before = slab.Bars().Select(b => b.Id).ToList();
            using (var t = new Transaction(slab.FamilyDoc, "楼板辅强筋"))
            {
                t.Start();
                Family family = slab.FamilyDoc.GetFamily("叠合板底筋钢筋族", command.FamilyPath + "2020");
                Call(command, "CreateRebars", family, vm, slab.Data, lines.ToList());
                t.Commit();
            }
            return slab.Bars().Where(b => !before.Contains(b.Id)).ToList();
        }

        [Fact]
        public void AddedBarsLieOnTheDrawnLinesFlushWithTheLayerOfTheirDirection()
        {
            Slab slab = Make("DBS-R1");

            // canvas Y is the slab's plus the 100 the canvas keeps below it
            var added = AddBars(slab, EnumRebarDirection.X, new MyLine(new Point(300, 450), new Point(2700, 450)), new MyLine(new Point(300, 550), new Point(2700, 550)));

            Assert.Equal(2, added.Count);
            FamilyInstance first = added.OrderBy(b => Start(b).Y).First();
            // the X layer lies below the Y layer, so the 12 mm bar's centre drops by (12 - 8) / 2 to keep its underside
            Assert.True(Start(first).IsAlmostEqualTo(Mm(300, 350, 18)) && End(first).IsAlmostEqualTo(Mm(2700, 350, 18)));
            Assert.Equal(6, first.LookupParameter("钢筋半径").AsDouble().FeetToMm());
            Assert.Equal("BottomRebarMaterial", slab.FamilyDoc.GetElement(first.LookupParameter("材质").AsElementId()).Name);
            Assert.Equal(2, slab.Data.Rebars.Count(r => r.Diameter == 12 && r.ID != null && r.Normal.IsAlmostEqualTo(XYZ.BasisX)));
        }

        [Fact]
        public void NoBarIsAddedToASlabWithoutBarsBothWays()
        {
            Slab slab = Make("DBS-R2");
            slab.Data.Rebars.RemoveAll(r => r.Normal.IsAlmostEqualTo(XYZ.BasisY));

            Assert.Empty(AddBars(slab, EnumRebarDirection.X, new MyLine(new Point(300, 450), new Point(2700, 450))));
        }
    }
}
