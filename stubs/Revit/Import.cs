// Stand-in for the Revit host (not Revit): what the model imports call beyond the rest: floor types
// with their layers, floors of a type, the forms' common base.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>What can be combined with other forms: the forms made in a family document.</summary>
    public abstract partial class CombinableElement : Element
    {
        protected CombinableElement(Document document) : base(document) { }
    }

    /// <summary>A floor type: its layers, the floor's thickness their widths.</summary>
    public partial class FloorType : ElementType
    {
        private CompoundStructure _structure = new CompoundStructure();

        public FloorType(Document document) : base(document) { }

        public CompoundStructure GetCompoundStructure() => _structure.Copy();

        public void SetCompoundStructure(CompoundStructure structure) => _structure = structure.Copy();

        /// <summary>A new floor type with this one's layers under the name.</summary>
        public ElementType Duplicate(string name)
        {
            if (new FilteredElementCollector(Document).OfClass(typeof(FloorType)).Any(t => t.Name == name))
                throw new Exceptions.ArgumentException("The name is already in use for this element type.");
            return new FloorType(Document) { Name = name, _structure = _structure.Copy() };
        }
    }

    public partial class CompoundStructure
    {
        private List<CompoundStructureLayer> _layers = new List<CompoundStructureLayer>();

        internal CompoundStructure Copy() => new CompoundStructure { _layers = GetLayers().ToList() };

        /// <summary>Copies of the layers, outside in.</summary>
        public IList<CompoundStructureLayer> GetLayers() =>
            _layers.Select(l => new CompoundStructureLayer { Width = l.Width, MaterialId = l.MaterialId }).ToList();

        public void SetLayers(IList<CompoundStructureLayer> layers) => _layers = layers.ToList();

        public void SetLayerWidth(int layerIdx, double width) => _layers[layerIdx].Width = width;

        /// <summary>The layers' widths together.</summary>
        public double GetWidth() => _layers.Sum(l => l.Width);
    }

    public partial class CompoundStructureLayer
    {
        public double Width { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Floor
    {
        public FloorType FloorType { get; internal set; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        /// <summary>A floor of the profile on the level, as thick as its type's layers.</summary>
        public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural, XYZ normal) =>
            new Floor(_document, profile, level, floorType.GetCompoundStructure().GetWidth()) { FloorType = floorType };
    }
}
