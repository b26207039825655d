using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using solraLor.XB.App.PCQTC.PCQTCWallFamily;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.App.Properties;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.PCQTC
{
    public class PCQTCWallTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Runs the command as the ribbon does (under Mono it stops at its window, whose failure its
        /// own catch takes), then the work after the window with the view model the window hands
        /// back, on a new family document made from the template as the command makes it.
        /// </summary>
        internal static Family MakeWall(PCQTCWallModel settings, out Document familyDoc)
        {
            Host.Start();
            var command = new PCQTCWallCommand();
            ((ICommand)command).Execute(null);
            var viewModel = new PCQTCWallViewModel { Settings = settings };
            typeof(PCQTCWallCommand).GetField("_pcqtcViewModel", Private).SetValue(command, viewModel);
            familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + command.RevitVersion, "公制常规模型.rft"));
            typeof(PCQTCWallCommand).GetMethod("CreateWallFamily", Private).Invoke(command, new object[] { familyDoc, viewModel });
            return new FilteredElementCollector(Host.Document).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name == "PCQTC" + settings.WallName);
        }

        private static PCQTCWall Stored(Family family) => family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData");

        [Fact]
        public void MakesTheWallFamilyWithItsOpeningAndRebarStoresItAndPlacesAnInstance()
        {
            // 2400 long: the window (1200 wide) stands 400 from the left, 800 from the right
            Family family = MakeWall(new PCQTCWallModel { WallName = "Q1", WallLength = 2400, WindowDistanceToLeft = 400 }, out Document familyDoc);

            // the wall, the two cast-in-place ends and the window's void
            var forms = new FilteredElementCollector(familyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            Assert.Equal(3, forms.Count(f => f.IsSolid));
            Assert.Equal(1200.0, forms.Single(f => !f.IsSolid).Sketch.Profile.Single().Select(c => c.Length).Max().FeetToMm(2));
            // every nested family but the sweeps' profile is placed
            var placed = new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Select(i => i.Symbol.Family.Name).Distinct();
            Assert.Equal(new[] { "PC筋族", "U型钢筋族-基于面", "剪力墙侧边凹槽", "填充墙竖直钢筋", "楼梯箍筋", "螺纹盲孔" }, placed.OrderBy(n => n));
            Assert.Equal(8, new FilteredElementCollector(familyDoc).OfClass(typeof(Sweep)).Count());

            PCQTCWall wall = Stored(family);
            Assert.Equal(new[] { 2400, 200, 2700 }, new[] { wall.Length, wall.Width, wall.TotalHeight });
            Assert.Equal(new[] { 400, 1200, 1300 }, new[] { wall.WindowOpening.Left, wall.WindowOpening.Width, wall.WindowOpening.Length });
            Assert.Equal(2, wall.AntiShearGrooves.Count);
            Assert.Equal(2, wall.Sleeves.Count);
            Assert.Contains(wall.StraightRebars, r => r.Name == "填充墙连接钢筋");
            Assert.Contains(new FilteredElementCollector(Host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>(), i => i.Symbol.Family == family);
            Assert.Equal(2400, Host.Document.GetData<PCQTCWallModel>("720080CB-DA99-40DC-9415-E53F280AA426", nameof(PCQTCWallCommand)).WallLength);
        }

        /// <summary>The rises (mm) between the distinct heights of the points, bottom up.</summary>
        private static int[] Gaps(IEnumerable<XYZ> points)
        {
            var z = points.Select(p => p.Z.FeetToMm(2)).Distinct().OrderBy(v => v).ToList();
            return z.Skip(1).Select((v, i) => v - z[i]).ToArray();
        }

        [Fact]
        public void StripsUpTo600BesideTheWindowGetStirrupsAt200Or150AndWiderStripsBars()
        {
            // 400 left: stirrups every 200 up the window height and cover (1320), the last at the
            // remainder; 800 right: seven 760 bars a face instead
            PCQTCWall wall = Stored(MakeWall(new PCQTCWallModel { WallName = "Q2", WallLength = 2400, WindowDistanceToLeft = 400 }, out _));
            Assert.Equal(new[] { 200, 200, 200, 200, 200, 120 }, Gaps(wall.HoopRebars.Select(h => h.Center)));
            Assert.Equal(7, wall.HoopRebars.Count);
            Assert.Equal(Enumerable.Repeat(760, 14), wall.StraightRebars.Where(r => r.Name == "窗边水平分布钢筋").Select(r => r.Length));

            // 200 left: every 150 (nine); 600 right: every 200 (seven)
            wall = Stored(MakeWall(new PCQTCWallModel { WallName = "Q3", WallLength = 2000, WindowDistanceToLeft = 200 }, out _));
            double windowLeft = (200 + 200).MmToFeet();
            Assert.Equal(new[] { 150, 150, 150, 150, 150, 150, 150, 120 }, Gaps(wall.HoopRebars.Where(h => h.Center.X < windowLeft).Select(h => h.Center)));
            Assert.Equal(7, wall.HoopRebars.Count(h => h.Center.X > windowLeft));
            Assert.DoesNotContain(wall.StraightRebars, r => r.Name == "窗边水平分布钢筋");
        }

        [Fact]
        public void BarsBelowTheWindowRunEvery200WithTheLastAtTheRemainder()
        {
            // 2850 storey - 600 beam - 1300 window - 20 offset - 2 × 20 cover - 8 bar - 20 - 10 = 852
            PCQTCWall wall = Stored(MakeWall(new PCQTCWallModel { WallName = "Q4" }, out _));
            var bars = wall.StraightRebars.Where(r => r.Name == "水平分布钢筋").ToList();
            Assert.Equal(12, bars.Count);
            Assert.Equal(new[] { 200, 200, 200, 200, 52 }, Gaps(bars.Select(r => r.Center)));
        }

        [Fact]
        public void AWindowDownToTheWallsFootLeavesNoBarsBelowIt()
        {
            // the window's foot at the 20 bottom offset: 2850 - 600 - 2230
            PCQTCWall wall = Stored(MakeWall(new PCQTCWallModel { WallName = "Q5", WindowHeight = 2230 }, out _));
            Assert.DoesNotContain(wall.StraightRebars, r => r.Name == "水平分布钢筋" || r.Name == "竖直分布筋" || r.Name == "有窗填充墙拉筋");
            // corner bars at the window's head only; stirrups from the foot up the 2250 of window and
            // cover: every 150 on the 200 left strip, every 200 and the remainder on the 300 right one
            Assert.Equal(4, wall.ComplexShapeRebars.Count(r => r.Name == "护角筋"));
            Assert.Equal(15 + 12, wall.HoopRebars.Count);
        }

        [Fact]
        public void TheWindowsVoidIsSketchedInThePlaneOfItsOutline()
        {
            MakeWall(new PCQTCWallModel { WallName = "Q6" }, out Document familyDoc);

            var window = new FilteredElementCollector(familyDoc).OfClass(typeof(Extrusion)).Cast<Extrusion>().Single(f => !f.IsSolid).Sketch;
            double planeZ = window.SketchPlane.GetPlane().Origin.Z;
            Assert.All(window.Profile.Single().Cast<Curve>(), c => Assert.Equal(planeZ, c.GetEndPoint(0).Z, 6));
        }

        [Fact]
        public void AWindowEdgeBarsRecordedTopLegStopsAtItsAnchorageLength()
        {
            // the 12 bars' straight above the crank is capped at their anchorage length, 420
            PCQTCWall wall = Stored(MakeWall(new PCQTCWallModel { WallName = "Q7" }, out _));
            Assert.All(wall.ComplexShapeRebars.Where(r => r.Name == "窗边竖向筋"), r => Assert.Equal(420, r.RebarLines.Last().Length.FeetToMm(2)));
        }

        [Fact]
        public void ASizeTheWindowRejectsIsNotKeptForTheWall()
        {
            // storey 2850, wall 2700 from 20 up, groove 190 above the 600 beam's bottom
            var settings = new PCQTCWallModel();
            Assert.ThrowsAny<System.Exception>(() => settings.TotalHeight = 2900);
            Assert.ThrowsAny<System.Exception>(() => settings.BottomOffset = 200);
            Assert.ThrowsAny<System.Exception>(() => settings.LevelHeight = 2700);
            Assert.ThrowsAny<System.Exception>(() => settings.BeamGrooveDistanceToBeamBottom = 470);
            Assert.Equal(new[] { 2700, 20, 2850, 190 }, new[] { settings.TotalHeight, settings.BottomOffset, settings.LevelHeight, settings.BeamGrooveDistanceToBeamBottom });
        }
    }
}
