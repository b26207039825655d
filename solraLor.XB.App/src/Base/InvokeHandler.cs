/*
 * Delegate for callbacks that take the Revit UIApplication and return nothing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace solraLor.XB.App.Base
{
    public delegate void InvokeHandler(UIApplication uiApp);
}
