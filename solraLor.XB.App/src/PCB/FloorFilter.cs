/*
 * Selection filter that lets only Floor elements be picked; every reference passes, so all
 * filtering happens per element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace solraLor.XB.App.PCB
{
    public class FloorFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem is Floor)
                return true;
            else
                return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }
}
