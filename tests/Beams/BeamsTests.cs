using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.PCQTC.PCQTCWallFamily;
using solraLor.XB.App.PCQTC.PCQTCWallFamily.ViewModels;
using solraLor.XB.App.PCQTCommon.SecondaryBeam;
using solraLor.XB.App.PCQTCommon.SecondaryBeam.ViewModels;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.ViewModels;
using solraLor.XB.App.Properties;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Beams
{
    /// <summary>
    /// The infill wall's beam jobs on a 1700 × 200 wall (storey 2850, beam 600 × 200 from 2250, cover
    /// 20, 200 cast-in-place each side, open beam stirrups of 8) made as PCQTCWallCommand makes
    /// it. Each command runs as the ribbon runs it; under Mono it stops at its window (添加次梁 and
    /// 梁底筋, whose Invoke names the window, before their first step), so the work after the window
    /// is run through the command's own method with the view model the window hands back.
    /// </summary>
    public class BeamsTests
    {
        /// <summary>
        /// Reaches the commands' private view-model fields and their private after-window methods,
        /// which the tests set and call directly.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Collects every element of class T in the document as a list, so callers can count,
        /// filter and index the result.
        /// </summary>
        private static List<T> All<T>(Document document) => new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();

        private static Family MakeWall(string name)
        {
            // Host's application and document must exist first, because the command and
            // NewFamilyDocument below both use them.
            Host.Start();
            var command = new PCQTCWallCommand();
            ((ICommand)command).Execute(null);
            var viewModel = new PCQTCWallViewModel { Settings = new PCQTCWallModel { WallName = name } };
            // Puts the view model into the private field the window would have filled, so
            // CreateWallFamily sees the wall name.
            typeof(PCQTCWallCommand).GetField("_pcqtcViewModel", Private).SetValue(command, viewModel);
            var familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + command.RevitVersion, "公制常规模型.rft"));
            // CreateWallFamily builds the family in familyDoc. The next line finds the result in
            // the project under "PCQTC" plus the wall name, and Single fails if that name appears
            // twice.
            typeof(PCQTCWallCommand).GetMethod("CreateWallFamily", Private).Invoke(command, new object[] { familyDoc, viewModel });
            Family family = All<Family>(Host.Document).Single(f => f.Name == "PCQTC" + name);
            // The commands act on the selection, so the first instance of the new family is
            // selected.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { All<FamilyInstance>(Host.Document).First(i => i.Symbol.Family == family).Id });
            return family;
        }

        /// <summary>
        /// Tests call this after each command to see what it saved. The one test that edits the
        /// data writes it back with SetData under the same guid and key.
        /// </summary>
        private static PCQTCWall Stored(Family family) => family.GetData<PCQTCWall>(Resources.PCQTCWallGuid, "PCQTWallData");

        /// <summary>Runs the command from the ribbon, then its work after the window; what its dialogs said.</summary>
        private static string Run(ICommand command, string after, Func<object[]> args, out object result)
        {
            TextWriter console = Console.Out;
            var said = new StringWriter();
            Console.SetOut(said);
            try
            {
                // Runs the ribbon part: the selection checks and the window. A refusal shows up
                // here as dialog text.
                command.Execute(null);
                // When after is null, only the ribbon part runs and result stays null. Otherwise
                // args is called only now, so it sees the state Execute left. Invoke returns the
                // boxed Result that the tests compare.
                result = after == null ? null : command.GetType().GetMethod(after, Private).Invoke(command, args());
            }
            finally
            {
                // Restored in finally so a command that throws does not leave the console
                // redirected for later tests.
                Console.SetOut(console);
            }
            return said.ToString();
        }

        /// <summary>添加次梁 with the window's values (the beam 470 high: 600 less the 130 of storey above the wall).</summary>
        private static string AddBeam(Family family, double left, double bottom, out object result, SecondaryBeamModel settings = null)
        {
            PCQTCWall wall = Stored(family);
            // BeamHeight 470 is the default setting. left is measured from the wall's left edge
            // and bottom from the wall beam's bottom.
            var viewModel = new SecondaryBeamViewModel { PcqtWall = wall, Settings = settings ?? new SecondaryBeamModel { BeamHeight = 470 }, LeftDistance = left, BottomDistance = bottom };
            // Arguments in the order AddSecondaryBeam takes them: the family, its family document,
            // the stored wall and the view model.
            return Run(new SecondaryBeamCommand(), "AddSecondaryBeam", () => new object[] { family, Host.Document.EditFamily(family), wall, viewModel }, out result);
        }

        [Fact]
        public void AddsTheSecondaryBeamsOpeningStirrupsAndHangersAndStoresThem()
        {
            Family family = MakeWall("B1");
            AddBeam(family, 600, 0, out object result);

            Assert.Equal(Result.Succeeded, result);
            PCQTCWall wall = Stored(family);
            var opening = wall.BeamOpenings.Single();
            // Left 800 is the 600 plus the 200 of cast-in-place on the left. Bottom 2250 is the
            // wall beam's bottom plus 0. Length is the beam's 470 height.
            Assert.Equal(new[] { 800, 2250, 200, 470 }, new[] { opening.Left, opening.Bottom, opening.Width, opening.Length });
            // The opening records its void's element id as text in ID.
            var cut = (Extrusion)Host.Document.EditFamily(family).GetElement(new ElementId(int.Parse(opening.ID)));
            Assert.False(cut.IsSolid);
            Assert.Equal(470, cut.EndOffset.FeetToMm());
            // (2 × 200 + 0) / 2 over 50 gives four a side, from 50 beyond each side of the beam
            var stirrups = wall.URears.Where(r => r.Name == "梁附加开口箍筋").Select(r => r.Location.X.FeetToMm()).OrderBy(x => x);
            Assert.Equal(new[] { 600, 650, 700, 750, 1050, 1100, 1150, 1200 }, stirrups);
            // Two hangers are placed when the settings leave the hanger count at its default.
            Assert.Equal(2, wall.ComplexShapeRebars.Count(r => r.Name == "附加吊筋"));
            // The settings are saved on the project document under the command's name, so the next
            // run's window starts from them.
            Assert.Equal(470, Host.Document.GetData<SecondaryBeamModel>("720080CB-DA99-40DC-9415-E53F281AB727", nameof(SecondaryBeamCommand)).BeamHeight);
        }

        [Fact]
        public void AWallBeamWithoutStirrupsGetsTheOpeningAndHangersAlone()
        {
            Family family = MakeWall("B4");
            PCQTCWall stored = Stored(family);
            // Removes the wall beam's stirrups and saves the wall back, so the command sees a beam
            // without any.
            stored.URears.Clear();
            family.SetData(Resources.PCQTCWallGuid, "PCQTWallData", stored);

            AddBeam(family, 600, 0, out object result);

            Assert.Equal(Result.Succeeded, result);
            PCQTCWall wall = Stored(family);
            Assert.Single(wall.BeamOpenings);
            // Still empty, so no opening stirrups are added when the wall beam has none.
            Assert.Empty(wall.URears);
            Assert.Equal(2, wall.ComplexShapeRebars.Count(r => r.Name == "附加吊筋"));
        }

        [Theory]
        [InlineData(1800, 0)]
        [InlineData(600, -10)]
        public void ABeamOutsideTheWallBeamIsRefusedButItsSettingsAreKept(double left, double bottom)
        {
            // Adding left to the name gives each case its own family.
            Family family = MakeWall("B2" + left);
            // BeamWidth 250 differs from the 200 opening of the first test, so the check at the
            // end shows these settings were stored. Left 1800 lies past the 1700 wall; bottom -10
            // lies below the wall beam.
            string said = AddBeam(family, left, bottom, out object result, new SecondaryBeamModel { BeamHeight = 470, BeamWidth = 250 });

            Assert.Contains("输入的参数从超出了的尺寸范围", said);
            // This refusal returns Cancelled. A refused main-bar placement below returns Failed
            // instead.
            Assert.Equal(Result.Cancelled, result);
            Assert.Empty(Stored(family).BeamOpenings);
            // The settings are saved even though the beam was refused.
            Assert.Equal(250, Host.Document.GetData<SecondaryBeamModel>("720080CB-DA99-40DC-9415-E53F281AB727", nameof(SecondaryBeamCommand)).BeamWidth);
        }

        [Fact]
        public void FourHangersSpreadOverTheBeamsClearWidthAndNoOpeningLeavesTheBeamUncut()
        {
            Family family = MakeWall("B3");
            AddBeam(family, 600, 0, out _, new SecondaryBeamModel { BeamHeight = 470, HangRebarCount = 4, HangRebarDiameter = 16, IsSetOpening = false });

            PCQTCWall wall = Stored(family);
            // 200 - 2 × (20 + 8) - 16 = 128 between the outer bars, in 3 whole-mm gaps of 42
            var y = wall.ComplexShapeRebars.Where(r => r.Name == "附加吊筋").Select(r => r.RebarLines[0].GetEndPoint(0).Y.Feet2Mm()).OrderBy(v => v).ToList();
            Assert.Equal(4, y.Count);
            // Each difference between neighbouring bars equals 42 to one decimal place, which is
            // the whole-mm gap from the comment above.
            Assert.All(y.Skip(1).Select((v, i) => v - y[i]), gap => Assert.Equal(42, gap, 1));
            // The opening record is still stored, but with no void its ID stays null.
            Assert.Null(wall.BeamOpenings.Single().ID);
            Assert.Single(All<Extrusion>(Host.Document.EditFamily(family)), e => !e.IsSolid);
        }

        /// <summary>添加次梁主筋 on the wall's first secondary beam, the bars 50 in from its side and bottom.</summary>
        private static string PlaceMainBars(Family family, SecondaryBeamRebarModel settings, out object result, double left = 50)
        {
            // The command is created outside the lambda because its private _viewModel is set
            // inside args, after Execute has run.
            var command = new SecondaryBeamRebarCommand();
            return Run(command, "PlaceMainRebars", () =>
            {
                PCQTCWall wall = Stored(family);
                var viewModel = new SecondaryBeamRebarViewModel(wall) { Settings = settings, LeftDistance = left, BottomDistance = 50 };
                // Supplies the window's view model just before PlaceMainRebars runs.
                typeof(SecondaryBeamRebarCommand).GetField("_viewModel", Private).SetValue(command, viewModel);
                return new object[] { family, Host.Document.EditFamily(family), wall };
            }, out result);
        }

        [Fact]
        public void PlacesTheSecondaryBeamsMainBarsAndStoresThem()
        {
            Family family = MakeWall("R1");
            AddBeam(family, 600, 0, out _);
            PlaceMainBars(family, new SecondaryBeamRebarModel { SecondaryBeamName = "次梁1" }, out object result);

            Assert.Equal(Result.Succeeded, result);
            var bars = Stored(family).StraightRebars.Where(r => r.Name == "次梁主筋").ToList();
            // 50 in from each side of the 200 wide beam at 800, 50 above its bottom at 2250;
            // 150 into the wall and 240 out of its face
            Assert.Equal(new[] { 850, 950 }, bars.Select(b => b.Center.X.FeetToMm()).OrderBy(x => x));
            // Z 2300 is the beam's 2250 bottom plus the 50. 390 is the 150 plus 240. 16 is the
            // diameter the default settings give.
            Assert.All(bars, b => Assert.Equal(new[] { 2300, 390, 16 }, new[] { b.Center.Z.FeetToMm(), b.Length, b.Diameter }));
            // One family instance of the 次梁主筋 symbol is placed per bar.
            Assert.Equal(2, All<FamilyInstance>(Host.Document.EditFamily(family)).Count(i => i.Symbol.Name == "次梁主筋"));
        }

        [Fact]
        public void AWallWithoutSecondaryBeamOrABarOutsideTheBeamIsRefused()
        {
            Family family = MakeWall("R2");
            // Runs before any beam is added, with only the ribbon part. The command refuses at its
            // check, and its dialog text is returned.
            Assert.Contains("所选择的构件没有次梁信息", Run(new SecondaryBeamRebarCommand(), null, null, out _));

            AddBeam(family, 600, 0, out _);
            // A left distance of 250 puts the bar outside the 200-wide beam.
            string said = PlaceMainBars(family, new SecondaryBeamRebarModel { SecondaryBeamName = "次梁1" }, out object result, left: 250);
            Assert.Contains("输入的参数从超出了的尺寸范围", said);
            Assert.Equal(Result.Failed, result);
            // Nothing from the refused placement is stored.
            Assert.DoesNotContain(Stored(family).StraightRebars, r => r.Name == "次梁主筋");
        }

        [Fact]
        public void WithSleevesTheBarsStopInsideTheFaceForTheirSleeves()
        {
            Family family = MakeWall("R3");
            AddBeam(family, 600, 0, out _);
            PlaceMainBars(family, new SecondaryBeamRebarModel { SecondaryBeamName = "次梁1", IsSetRebarSleeve = true, SBeamMainRebarCount = SBeamMainRebar.Single, SBeamMainRebarBend = SBeamMainRebarBendType.Up }, out _);

            PCQTCWall wall = Stored(family);
            // a 16 bar's sleeve: A 45, D 21, so 150 - 24 long
            var bar = wall.StraightRebars.Single(r => r.Name == "次梁主筋");
            // 126 is 150 less the sleeve's 24.
            Assert.Equal(126, bar.Length);
            // The Up bend gives the bar's end hook a 90° angle.
            Assert.Equal(90, bar.EndHook.Angle);
            // The sleeve sits 63 (half the 126 bar) before the bar's centre in Y, which puts it at
            // the bar's end, within one decimal place.
            Assert.Equal(bar.Center.Y.Feet2Mm() - 63, wall.RebarSleeves.Single(s => s.Name == "次梁直螺纹套筒").Location.Y.Feet2Mm(), 1);
        }

        /// <summary>PCQT填充墙梁底筋 with the window's values.</summary>
        private static PCQTCWall PlaceBottomBars(Family family, BeamBottomRebarModel settings)
        {
            var command = new BeamBottomRebarCommand();
            Run(command, "PlaceBeamBottomRebars", () =>
            {
                PCQTCWall wall = Stored(family);
                // LeftDistance 100 is the value the Center case below is measured from.
                var viewModel = new BeamBottomRebarViewModel { PcqtWall = wall, Settings = settings, LeftDistance = 100 };
                typeof(BeamBottomRebarCommand).GetField("_bottomViewModel", Private).SetValue(command, viewModel);
                return new object[] { family, Host.Document.EditFamily(family), wall };
            }, out _);
            // Reads the wall again, because the command saves a new copy after placing the bars.
            return Stored(family);
        }

        [Fact]
        public void PlacesTheWallBeamsBottomBarsWithAnchorPlatesAndStoresThem()
        {
            Family family = MakeWall("D1");
            PCQTCWall wall = PlaceBottomBars(family, new BeamBottomRebarModel());

            var bars = wall.ComplexShapeRebars.Where(r => r.Name == "填充墙梁底筋").ToList();
            // both sides, straight: the 1700 wall and 200 into each cast-in-place end
            Assert.Equal(new[] { 2100, 2100 }, bars.Select(b => b.Length));
            // Two 45 plates per straight bar, one at each end. A bent end drops its plate, as the
            // last test shows.
            Assert.Equal(4, wall.AnchorSlabs.Count(a => a.OutDiameter == 45));
            // The two bar instances carry a left length of 1050, half of the 2100 bar.
            Assert.Equal(2, All<FamilyInstance>(Host.Document.EditFamily(family)).Count(i => i.Symbol.FamilyName == "PC筋族" && i.LookupParameter("左侧长度").AsDouble().FeetToMm() == 1050));
            // With a default model, a diameter of 16 is stored on the project document.
            Assert.Equal(16, Host.Document.GetData<BeamBottomRebarModel>("720080CB-DA99-40DC-9415-E53F280AA146", nameof(BeamBottomRebarCommand)).BeamBottomRebarDiameter);
        }

        [Theory]
        [InlineData(BottomRebarPosition.InnerSide, new[] { 36 })]
        [InlineData(BottomRebarPosition.OutSide, new[] { 164 })]
        [InlineData(BottomRebarPosition.Center, new[] { 100 })]
        public void EachSideTakesOneBarInsideTheStirrupOrCentredTheLeftDistanceIn(BottomRebarPosition position, int[] y)
        {
            // the 160 wide stirrup of 8 from 20 to 180; 16 bars; centred: 100 from the stirrup's side less the cover
            PCQTCWall wall = PlaceBottomBars(MakeWall("D2" + position), new BeamBottomRebarModel { RebarPosition = position });
            // Exactly one bar is placed. Inner side: 20 cover + 8 stirrup + 8 half bar = 36. Outer
            // side: 200 − 36 = 164.
            Assert.Equal(y, wall.ComplexShapeRebars.Where(r => r.Name == "填充墙梁底筋").Select(r => r.Location.Y.FeetToMm()));
        }

        [Fact]
        public void ABentEndMakesSweptBarsAnchoredByPlatesOnlyAtTheStraightEnd()
        {
            Family family = MakeWall("D3");
            // Only the left end is bent up. The right end keeps its default.
            PCQTCWall wall = PlaceBottomBars(family, new BeamBottomRebarModel { BeamBottomRebarOutBend_Left = BeamBottomRebarOutBend.Up });

            var bars = wall.ComplexShapeRebars.Where(r => r.Name == "填充墙梁底筋").ToList();
            // The bent left end is the start hook, at 90°. The straight right end has no hook.
            Assert.Equal(new[] { 90.0, 90.0 }, bars.Select(b => b.StartHook.Angle));
            Assert.Equal(new[] { 0.0, 0.0 }, bars.Select(b => b.EndHook.Angle));
            Assert.Equal(2, wall.AnchorSlabs.Count);
            // The plates sit only at the right end, at X 2100.
            Assert.All(wall.AnchorSlabs, a => Assert.Equal(200 + 1700 + 200, a.Location.X.FeetToMm()));
            // Bars with a bent end are modelled as Sweep elements, matched here by the bar's ID
            // text.
            var sweeps = All<Sweep>(Host.Document.EditFamily(family)).Where(s => bars.Any(b => b.ID == s.Id.IntegerValue.ToString())).ToList();
            Assert.Equal(2, sweeps.Count);
        }
    }
}
