/*
 * Ribbon command that Revit runs under a manual transaction. It is always enabled and asks the
 * updater to check for a newer version, passing true. It then reports success whatever that check
 * finds.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Updater;

namespace solraLor.XB.App.About
{
    [Transaction(TransactionMode.Manual)]
    public class CheckUpdateCommand : BaseCommand
    {
        protected override bool CanExecute(RibbonItem parameter) => true;

        protected override Autodesk.Revit.UI.Result Invoke(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            solraLor.XB.Utilities.Updater.Updater.CheckNewVersion(true);
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
