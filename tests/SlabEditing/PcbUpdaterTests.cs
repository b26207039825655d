using Autodesk.Revit.DB;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using XB.Tests.Support;
using Xunit;
using static XB.Tests.SlabEditing.Slab;

namespace XB.Tests.SlabEditing
{
    /// <summary>PcbUpdater, registered at start, runs when a slab family's document or the project commits.</summary>
    public class PcbUpdaterTests
    {
        [Fact]
        public void TurningASlabRebuildsItsDataOnlyFromItsOwnFamilysDocument()
        {
            Slab pcb1 = Make("PCB1"), pcb5 = Make("PCB5");
            // both placements committed first, so that PCB5's turn below is the only change the project's commit reports
            using (var t = new Transaction(Host.Document, "放置"))
            {
                t.Start();
                t.Commit();
            }
            // PCB1's family (its document holding the slab's data) edited and not loaded: one of its 8 bars deleted
            pcb1.FamilyDoc.OwnerFamily.SetData(Resources.ExternalGuid, "pcFloorData", pcb1.Data);
            using (var t = new Transaction(pcb1.FamilyDoc, "删除底筋"))
            {
                t.Start();
                pcb1.FamilyDoc.Delete(pcb1.Bars()[0].Id);
                t.Commit();
            }

            using (var t = new Transaction(Host.Document, "旋转"))
            {
                t.Start();
                pcb5.Instance.Location = new LocationPoint { Point = XYZ.Zero, Rotation = System.Math.PI / 2 };
                t.Commit();
            }

            // PCB5 keeps its own 8 bars
            Assert.Equal(8, pcb5.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").Rebars.Count);
        }
    }
}
