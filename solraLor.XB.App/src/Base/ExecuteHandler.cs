/*
 * Delegate with the same signature as a Revit external command's Execute method.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace solraLor.XB.App.Base
{
    public delegate Result ExecuteHandler(ExternalCommandData commandData, ref string message, ElementSet elements);
}
