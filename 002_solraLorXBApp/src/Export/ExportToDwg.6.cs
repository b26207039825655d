using solraLor.XB.App.Base;

namespace solraLor.XB.App.Export
{
    public partial class ExportToDwg : BaseCommand
    {
    }
}
