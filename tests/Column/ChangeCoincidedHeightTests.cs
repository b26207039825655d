using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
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
        public void AfterItsWindowTheSlabFamilyIsLoadedBackAndTheSlabDataWrittenOnIt()
        {
            Slab slab = Slab.Make("DBS-H1");
            var command = new ChangeCoincidedHeightCommand();
            string message = null;
            // the click picks the slab; under Mono the command stops at the put-box window
            NoWpf.AssertReached(Record.Exception(() => ((IExternalCommand)command).Execute(new ExternalCommandData { Application = Host.Application }, ref message, new ElementSet())));
            // the slab data as the command read it before its window, with a change made there
            slab.Data.Rebars.RemoveAt(0);
            typeof(ChangeCoincidedHeightCommand).GetField("_pcSlab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, slab.Data);
            Document familyDoc = Host.Document.EditFamily(slab.Family);

            var family = (Family)typeof(ChangeCoincidedHeightCommand).GetMethod("SaveSlabFamily", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(command, new object[] { slab.Family, familyDoc });

            Assert.Same(slab.Family, family);
            Assert.True(familyDoc.IsClosed);
            Assert.Equal(7, family.GetData<PCSlab>(Resources.ExternalGuid, "pcFloorData").Rebars.Count);
        }
    }
}
