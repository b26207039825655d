using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.Properties;
using solraLor.XB.App.StairModeling;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.FamilyUtils;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Stairs
{
    /// <summary>PCStairUpdater, registered at start, runs when a stair family's document commits.</summary>
    public class PCStairUpdaterTests
    {
        [Fact]
        public void EditingTheStairFamilyRebuildsItsStoredTiesFromTheFamilysInstances()
        {
            Family family = StairModelingTests.Model(new StairModelingModel(), "LT-U1").family;
            Document familyDoc = Host.Document.EditFamily(family);
            string path = new StairModelingCommand().FamilyPath + "2020";

            using (var t = new Transaction(familyDoc, "拉筋"))
            {
                t.Start();
                // the family opens with the modelled bars and their tie type: start from none of the bars
                familyDoc.Delete(new FilteredElementCollector(familyDoc).OfClass(typeof(FamilyInstance)).ToElementIds());
                var tie = familyDoc.GetFamily("PC筋族", path).GetFamilySymbolIds().Select(familyDoc.GetElement).Cast<FamilySymbol>().Single(s => s.Name == "楼梯拉筋");
                FamilyInstance bar = familyDoc.FamilyCreate.NewFamilyInstance(XYZ.Zero, tie, XYZ.BasisZ, null, StructuralType.NonStructural);
                bar.LookupParameter("左侧长度").Set(40.0.MmToFeet());
                bar.LookupParameter("右侧长度").Set(60.0.MmToFeet());
                bar.LookupParameter("钢筋半径").Set(3.0.MmToFeet());
                t.Commit();
            }
            familyDoc.LoadFamily(Host.Document, new FamilyLoadOptions());

            PCStair stored = family.GetData<PCStair>(Resources.PcStairGuid, "pcStairData");
            // the one tie the family now holds, 100 long and 6 thick, its middle 10 above where it was
            // placed (40 back along its hand, 60 on); no bar of the PC筋族 type is left
            var rebuilt = Assert.Single(stored.Rebar6s);
            Assert.Equal(new[] { 100, 6, 10 }, new[] { rebuilt.Length, rebuilt.Diameter, rebuilt.Center.Z.FeetToMm(2) });
            Assert.Empty(stored.Rebar3s);
        }

        [Fact]
        public void TurningAStairRebuildsItsDataOnlyFromItsOwnFamilysDocument()
        {
            Family stair = StairModelingTests.Model(new StairModelingModel(), "LT-U2").family;
            Family other = StairModelingTests.Model(new StairModelingModel(), "LT-U3").family;
            // an LT-U2 placed in the project
            var instance = new FamilyInstance((FamilySymbol)Host.Document.GetElement(stair.GetFamilySymbolIds().First()));
            using (var t = new Transaction(Host.Document, "放置"))
            {
                t.Start();
                t.Commit();
            }
            // LT-U3's family edited and not loaded: all its bars deleted
            Document otherDoc = Host.Document.EditFamily(other);
            using (var t = new Transaction(otherDoc, "删除钢筋"))
            {
                t.Start();
                otherDoc.Delete(new FilteredElementCollector(otherDoc).OfClass(typeof(FamilyInstance)).ToElementIds());
                t.Commit();
            }

            using (var t = new Transaction(Host.Document, "旋转"))
            {
                t.Start();
                instance.Location = new LocationPoint { Point = XYZ.Zero, Rotation = System.Math.PI / 2 };
                t.Commit();
            }

            // LT-U2 keeps the 40 bars and 15 ties it was modelled with
            PCStair stored = stair.GetData<PCStair>(Resources.PcStairGuid, "pcStairData");
            Assert.Equal(new[] { 40, 15 }, new[] { stored.Rebar3s.Count, stored.Rebar6s.Count });
        }
    }
}
