using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.Properties;
using solraLor.XB.App.StairModeling;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Stairs
{
    public class StairModelingTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static object Call(StairModelingCommand command, string method, params object[] args) =>
            typeof(StairModelingCommand).GetMethod(method, Private).Invoke(command, args);

        /// <summary>
        /// Runs the command as the ribbon does (under Mono it stops at its window), then its work
        /// after the window with the settings the window hands back, on a family document made from
        /// the template as Invoke makes it before the window: the family modelled, loaded into the
        /// project under the stair's name and its data stored on it.
        /// </summary>
        internal static (Family family, PCStair stair, Document familyDoc) Model(StairModelingModel settings, string name)
        {
            Host.Start();
            var command = new StairModelingCommand();
            ((ICommand)command).Execute(null);
            Document familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + command.RevitVersion, "公制常规模型.rft"));
            settings.StairName = name;
            Call(command, "CreateStair", settings, familyDoc);
            Family family = new FilteredElementCollector(Host.Document).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name == "PCLT" + name);
            return (family, family.GetData<PCStair>(Resources.PcStairGuid, "pcStairData"), familyDoc);
        }

        private static int Placed(Document familyDoc, string familyName) =>
            new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Count(i => i.Symbol.Family.Name == familyName);

        [Fact]
        public void ModelsTheStairsFamilyWithItsRebarHolesAndGroovesAndStoresIt()
        {
            var (family, _, familyDoc) = Model(new StairModelingModel(), "LT-1");

            Assert.Single(new FilteredElementCollector(familyDoc).OfClass(typeof(Sweep)));
            Assert.Single(new FilteredElementCollector(familyDoc).OfClass(typeof(Extrusion)));
            // 1200 wide: the 1# bars @150 from 25 to 1075 and one at 1175 (9), the 2# and 4# @200 (7 each);
            // the 2# (top) bars run on into the 415 upper platform
            Assert.Equal(9 + 7, Placed(familyDoc, "stairS1"));
            Assert.Equal(7, Placed(familyDoc, "stairS2"));
            // a hoop in each platform beside each 1# bar, one more in the 80 joining plate
            Assert.Equal(2 * 9 + 1, Placed(familyDoc, "楼梯箍筋"));
            // two trapezoid grooves on each of the 8 treads and the upper platform, and the drip groove
            Assert.Equal(2 * 9 + 1, Placed(familyDoc, "剪力墙侧边凹槽"));
            Assert.Equal(new[] { 2, 2, 8 }, new[] { "左圆形贯通孔", "右圆形贯通孔", "楼梯贯通孔辅强筋" }.Select(n => Placed(familyDoc, n)));

            PCStair stored = family.GetData<PCStair>(Resources.PcStairGuid, "pcStairData");
            Assert.Equal("LT-1", Host.Document.GetData<StairModelingModel>(Resources.StairModelingGuid, nameof(StairModelingCommand)).StairName);
            Assert.Equal(new[] { 9, 7, 7, 19 }, new[] { stored.Rebar1s.Count, stored.Rebar2s.Count, stored.Rebar4s.Count, stored.HoopRebars.Count });
            // (2910 - 8 × 260) / 2 and (1700 - 220) / 9
            Assert.Equal(415, stored.PlatformFloorLength);
            Assert.Equal(1480 / 9.0, stored.StepFloorHeigh, 6);
            Assert.Equal(1175, stored.Rebar1s.Max(r => r.Center.Y).FeetToMm(2));
            Assert.All(stored.LeftCircleHoles, h => Assert.Equal(1.0, h.HostfaceNormal.Z));
        }

        [Fact]
        public void AWidthTheSpacingFitsExactlyTakesTheFarEdgeBarOnce()
        {
            var (_, stair, _) = Model(new StairModelingModel { StairWidth = 1250 }, "LT-6");

            // 1250 wide: the 1# bars @150 from 25 to 1225 (9), and the hoops beside them (2 × 9 + 1)
            Assert.Equal(new[] { 9, 2 * 9 + 1 }, new[] { stair.Rebar1s.Count, stair.HoopRebars.Count });
            Assert.Equal(9, stair.Rebar1s.Select(r => r.Center.Y.FeetToMm(2)).Distinct().Count());
            Assert.Equal(1225, stair.Rebar1s.Max(r => r.Center.Y).FeetToMm(2));
        }

        [Fact]
        public void DistributionBarsOver300ApartStillGetTieRowsOnEachBar()
        {
            var (_, stair, _) = Model(new StairModelingModel { SteelBar_Num3_AT = 400 }, "LT-S");

            // over 300 no two spacings fit in 600, so the tie rows take every bar
            Assert.NotEmpty(stair.Rebar6s);
            Assert.Equal(400, stair.SteelBar_Num6_AT);
        }

        [Fact]
        public void APlatformUnder100MakesNoStairBody()
        {
            Host.Start();
            var command = new StairModelingCommand();
            Document familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(command.FamilyPath + "2020", "公制常规模型.rft"));
            var stair = new PCStair();

            // (2160 - 8 × 260) / 2 = 40
            object sweep = Call(command, "CreateStairSweep", familyDoc, new StairModelingModel { StairLength = 2160 }, stair);

            Assert.Null(sweep);
            Assert.Equal(40, stair.PlatformFloorLength);
            Assert.Empty(new FilteredElementCollector(familyDoc).OfClass(typeof(Sweep)));
        }

        [Fact]
        public void SemicircleGroovesAndSquareHolesTakeTheirOwnFamilies()
        {
            var (_, stair, familyDoc) = Model(new StairModelingModel { AntislipGroove = AntislipGrooveOptions.Semicircle, GrooveStyle = GrooveStyleOptions.Rectangle }, "LT-2");

            Assert.Equal(2 * 9, Placed(familyDoc, "CircleAntiSlide"));
            Assert.Equal(2 * 9, stair.ArcAntiSlides.Count);
            Assert.Empty(stair.TrapezoidAntiSlides);
            // square holes are placed but kept as no circle holes
            Assert.Equal(4, Placed(familyDoc, "方贯通孔"));
            Assert.Empty(stair.LeftCircleHoles.Concat<object>(stair.RightCircleHoles));
        }

        [Fact]
        public void TwoPartsALiftingPointDoubleTheInsertsAndNoGroovesLeaveTheDripGrooveAlone()
        {
            var (_, stair, familyDoc) = Model(new StairModelingModel { EmbedmentNumber = EmbedmentNumberOptions.Two, AntislipGroove = AntislipGrooveOptions.None }, "LT-3");

            // two on the side at each end, two at each edge of two treads
            Assert.Equal(4 + 8, stair.S31s.Count);
            Assert.Equal(2 * 6, stair.ProtectStepRebars.Count);
            Assert.Equal(1, Placed(familyDoc, "剪力墙侧边凹槽"));
            Assert.Single(stair.FlowGrooves);
        }

        [Fact]
        public void ARightJoiningPlateTakesItsHoopBeyondTheWidth()
        {
            var (_, stair, _) = Model(new StairModelingModel { PlatformJoinMode = PlatformJoinOptions.Right }, "LT-5");

            // 1200 + 80 less the cover and half the 8 hoop
            Assert.Equal(1256, stair.HoopRebars.Max(h => h.Center.Y).FeetToMm(2));
            Assert.Equal(1200 - 37.5, stair.FlowGrooves.Single().Location.Y.FeetToMmFloat());
        }
    }
}
