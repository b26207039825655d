using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;

using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using Autodesk.Revit.DB.Structure;
using solraLor.XB.Utilities;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        ///     图幅宽度
        /// </summary>
        private readonly int DwgFrameWidth = 17820;

        /// <summary>
        ///     图幅高度
        /// </summary>
        private readonly int DwgFramHeight = 12600;
    }
}
