/*
 * Decides whether the ribbon command is enabled, adding a text check and an open-document check
 * after the base class's own check.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json;
using System.Windows;
using solraLor.XB.App.Base;
using Autodesk.Windows;
using solraLor.XB.Utilities;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    [Transaction(TransactionMode.Manual)]
    public partial class SYVENIADrawingCommand : BaseCommand
    {
        protected override bool CanExecute(Autodesk.Windows.RibbonItem parameter)
        {
            if (!base.CanExecute(parameter)) return false;

            // Disabled unless functionControl is non-empty and contains the marker text.
            if (string.IsNullOrEmpty(functionControl) || !functionControl.Contains("剪力墙")) return false;
            // If the tag is not a UIApplication, the cast gives null, so the document check is
            // skipped and the command stays enabled.
            var commandData = parameter.Tag as UIApplication;
            if (commandData != null)
            {
                if (commandData.ActiveUIDocument == null) return false;
            }
            return true;
        }
    }
}
