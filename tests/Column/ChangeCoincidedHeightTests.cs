/*
 * Runs the slab-height command as far as it gets under Mono, then calls its private save step by
 * reflection. The test then checks that this step closes the family document and returns the same
 * family with its slab data unchanged.
 */
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using solraLor.XB.App.PCBeam;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.Utilities.Extension;
using XB.Tests.SlabEditing;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.Column
{
    public class ChangeCoincidedHeightTests
    {
        [Fact]
        public void AfterItsWindowTheSlabFamilyIsLoadedBackWithItsDataUnchanged()
        {
            Slab slab = Slab.Make("DBS-H1");
            var command = new ChangeCoincidedHeightCommand();
            string message = null;
            // under Mono the command stops at its Invoke, which names the put-box window
            NoWpf.AssertReached(Record.Exception(() => ((IExternalCommand)command).Execute(new ExternalCommandData { Application = Host.Application }, ref message, new ElementSet())));
            // the slab data as Invoke reads it before the window
            PCSlab read = slab.Family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData");
            // The window never returns under Mono, so the slab data Invoke would hold is put into
            // the private _pcSlab field by hand.
            typeof(ChangeCoincidedHeightCommand).GetField("_pcSlab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, read);
            Document familyDoc = Host.Document.EditFamily(slab.Family);

            var family = (Family)typeof(ChangeCoincidedHeightCommand).GetMethod("SaveSlabFamily", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(command, new object[] { slab.Family, familyDoc });

            Assert.Same(slab.Family, family);
            Assert.True(familyDoc.IsClosed);
            // Comparing the JSON text checks the data field by field rather than by reference.
            Assert.Equal(JsonConvert.SerializeObject(read), JsonConvert.SerializeObject(family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData")));
        }
    }
}
