using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace solraLor.XB.App.PCWall
{
    /// <summary>
    /// The outer leaf (外叶板) of a PCF panel: the outline lines it was extruded from.
    /// </summary>
    public class PCFOutSlab
    {
        public List<Line> Profiles { get; set; }
    }
}
