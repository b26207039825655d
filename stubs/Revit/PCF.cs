// Stand-in for the Revit host (not Revit): what the PCF panel command calls beyond the rest: a
// curve array's indexer.
namespace Autodesk.Revit.DB
{
    public partial class CurveArray
    {
        public Curve this[int index] => get_Item(index);
    }
}
