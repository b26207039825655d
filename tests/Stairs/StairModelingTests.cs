using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.Properties;
using solraLor.XB.App.StairModeling;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Stairs
{
    public class StairModelingTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Runs the command as the ribbon does (under Mono it stops at its window), then the work
        /// Invoke does after the window with the settings the window hands back: the command's own
        /// methods in Invoke's order on a family document made from the template, the family loaded
        /// into the project with the stair's data stored on it.
        /// </summary>
        internal static (Family family, PCStair stair, Document familyDoc) Model(StairModelingModel settings, string name)
        {
            Host.Start();
            var command = new StairModelingCommand();
            ((ICommand)command).Execute(null);
            object Call(string method, params object[] args) => typeof(StairModelingCommand).GetMethod(method, Private).Invoke(command, args);
            // the settings' names are the stair's
            var stair = JsonConvert.DeserializeObject<PCStair>(JsonConvert.SerializeObject(settings));
            string path = command.FamilyPath + command.RevitVersion;
            Document familyDoc = Host.Application.Application.NewFamilyDocument(Path.Combine(path, "公制常规模型.rft"));
            familyDoc.Title = name;
            using (var t = new Transaction(familyDoc, "创建PC楼梯族"))
            {
                t.Start();
                Family bar = familyDoc.GetFamily("PC筋族", path), slope = familyDoc.GetFamily("stairS1", path);
                Family hoop = familyDoc.GetFamily("楼梯箍筋", path), groove = familyDoc.GetFamily("剪力墙侧边凹槽", path);
                var sweep = (Sweep)Call("CreateStairSweep", familyDoc, settings, stair);
                Call("CreateJoinPlatExtrusion", familyDoc, settings);
                List<PlanarFace> faces = solraLor.XB.App.PCB.PcbFloorUitils.GetFaces(sweep).ToList();
                PlanarFace front = faces.GetFace(-XYZ.BasisY), side = faces.GetFace(XYZ.BasisX);
                var rebar1 = (List<double>)Call("CreateBottomRebar1", familyDoc, front, slope, settings, stair);
                var rebar2 = (List<double>)Call("CreateTopRebar2", familyDoc, front, slope, settings, stair);
                var pull = (List<XYZ>)Call("CreateRebar3", familyDoc, side, bar, settings, stair);
                Call("CreatePlatHoopRebar", familyDoc, front, hoop, settings, rebar1, stair);
                Call("CreateRebar4", familyDoc, front, slope, settings, rebar2, stair);
                Call("CreatePullRebar6", familyDoc, front, bar, settings, pull, rebar1, stair);
                View3D view = new FilteredElementCollector(familyDoc).OfClass(typeof(View3D)).Cast<View3D>().First(v => !v.IsTemplate);
                Call("CreateAntiSlideGroove", familyDoc, groove, settings, sweep, view, stair);
                Call("CreatePlatCrossHole", familyDoc, settings, sweep, view, stair);
                Call("CreateFlowGroove", familyDoc, groove, settings, sweep, view, stair);
                Call("CreateEmbeddedParts", familyDoc, settings, sweep, front, side, bar, view, stair);
                t.Commit();
            }
            Family family = familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());
            family.SetData(Resources.PcStairGuid, "pcStairData", stair);
            return (family, stair, familyDoc);
        }

        private static IEnumerable<FamilyInstance> Placed(Document familyDoc, string familyName) =>
            new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Symbol.Family.Name == familyName);

        [Fact]
        public void ModelsTheStairsFamilyWithItsRebarHolesAndGroovesAndStoresIt()
        {
            var (family, stair, familyDoc) = Model(new StairModelingModel(), "LT-1");

            var placed = new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .GroupBy(i => i.Symbol.Family.Name).ToDictionary(g => g.Key, g => g.Count());
            System.Console.WriteLine(string.Join(", ", placed.Select(p => p.Key + "=" + p.Value)));
            PCStair stored = family.GetData<PCStair>(Resources.PcStairGuid, "pcStairData");
            System.Console.WriteLine(JsonConvert.SerializeObject(stored).Length);
            System.Console.WriteLine(string.Join(", ", new[] { stored.Rebar1s.Count, stored.Rebar2s.Count, stored.Rebar3s.Count, stored.Rebar4s.Count, stored.Rebar6s.Count, stored.HoopRebars.Count, stored.ProtectStepRebars.Count, stored.ProtectHoleRebars.Count, stored.TrapezoidAntiSlides.Count, stored.FlowGrooves.Count, stored.LeftCircleHoles.Count, stored.RightCircleHoles.Count, stored.S31s.Count }));
        }
    }
}
