/*
 * Checks that TestCommand, run with one wall selected, stores the midpoint of that wall's location
 * line in an extensible-storage entity on the wall.
 */
using System;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using solraLor.XB.App.Test;
using XB.Tests.Support;
using Xunit;

namespace XB.Tests.App
{
    public class TestCommandTests
    {
        [Fact]
        public void StoresThePickedWallsMidpointOnTheWall()
        {
            Host.Start();
            var wall = new Wall(Host.Document)
            {
                Location = new LocationCurve { Curve = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 4, 0)) }
            };
            // The wall reaches the command through the active document's selection, not through
            // Execute's argument, which is null.
            Host.Application.ActiveUIDocument.Selection.SetElementIds(new[] { wall.Id });

            ((ICommand)new TestCommand()).Execute(null);

            Schema schema = Schema.Lookup(new Guid("720080CB-DA99-40DC-9415-E53F280AA1F0"));
            // The command hands the point over in metres and reads it back the same way.
            XYZ stored = wall.GetEntity(schema).Get<XYZ>(schema.GetField("WireSpliceLocation"), DisplayUnitType.DUT_METERS);
            // The midpoint of (0,0,0) and (10,4,0) is (5,2,0). The stored value is shown as the
            // failure message.
            Assert.True(stored.IsAlmostEqualTo(new XYZ(5, 2, 0), 1e-9), stored.ToString());
        }
    }
}
