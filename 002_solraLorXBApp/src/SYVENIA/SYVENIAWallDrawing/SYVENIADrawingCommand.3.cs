using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    public partial class SYVENIADrawingCommand:BaseCommand
    {

    }
}
