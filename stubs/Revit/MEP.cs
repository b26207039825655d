// Stand-in for the Revit host (not Revit): the pipes, ducts and cable trays with their types and
// systems, and the text notes, that DWG导出's clean-up reads layers from: an MEP curve runs between
// two points on a level, of its type, in a system of its system type (with the type's name and
// abbreviation); a text note stands in its view at a point, of its text type.
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The type an MEP curve or a system was made of.</summary>
        internal ElementId TypeId;
    }

    /// <summary>A pipe, duct or cable tray: its run, its type and the system it is in.</summary>
    public partial class MEPCurve : Element
    {
        internal MEPCurve(Document document, ElementId typeId, ElementId systemTypeId, ElementId levelId, XYZ start, XYZ end) : base(document)
        {
            TypeId = typeId;
            LevelId = levelId;
            Location = new LocationCurve { Curve = Line.CreateBound(start, end) };
            if (systemTypeId != ElementId.InvalidElementId)
                MEPSystem = this is Pipe ? (MEPSystem)new PipingSystem(document) { TypeId = systemTypeId } : new MechanicalSystem(document) { TypeId = systemTypeId };
        }

        /// <summary>The system the curve is in, of the system type it was made with; none for a cable tray.</summary>
        public MEPSystem MEPSystem { get; }
    }

    public partial class MEPSystem : Element
    {
        public MEPSystem(Document document) : base(document) { }
    }

    /// <summary>A piping or duct system type: its name and abbreviation.</summary>
    public partial class MEPSystemType : ElementType
    {
        public MEPSystemType(Document document) : base(document) { }

        public string Abbreviation { get; set; }
    }

    public partial class TextNoteType : ElementType
    {
        public TextNoteType(Document document) : base(document) { }
    }

    /// <summary>A text in a view, at a point, of a text type.</summary>
    public partial class TextNote : Element
    {
        private TextNote(Document document, ElementId viewId, XYZ position, string text, ElementId typeId) : base(document)
        {
            OwnerViewId = viewId;
            Coord = position;
            Text = text;
            TypeId = typeId;
        }

        internal ElementId OwnerViewId { get; }
        public XYZ Coord { get; }
        public string Text { get; set; }

        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId) =>
            new TextNote(document, viewId, position, text, typeId);
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class PipeType : ElementType
    {
        public PipeType(Document document) : base(document) { }
    }

    public partial class PipingSystemType : MEPSystemType
    {
        public PipingSystemType(Document document) : base(document) { }
    }

    public partial class PipingSystem : MEPSystem
    {
        public PipingSystem(Document document) : base(document) { }
    }

    public partial class Pipe : MEPCurve
    {
        private Pipe(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ start, XYZ end)
            : base(document, pipeTypeId, systemTypeId, levelId, start, end) { }

        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            new Pipe(document, systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class MechanicalSystemType : MEPSystemType
    {
        public MechanicalSystemType(Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTrayType : ElementType
    {
        public CableTrayType(Document document) : base(document) { }
    }

    public partial class CableTray : MEPCurve
    {
        private CableTray(Document document, ElementId cableTrayType, XYZ start, XYZ end, ElementId levelId)
            : base(document, cableTrayType, ElementId.InvalidElementId, levelId, start, end) { }

        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId) =>
            new CableTray(document, cableTrayType, startPoint, endPoint, levelId);
    }
}
