// Stand-in for the Revit host (not Revit): what the PCF panel command calls beyond the rest:
// fill patterns (their grids kept as given) and a material's surface pattern, transaction groups,
// project information, built-in parameters kept by name like the others, element-id parameter
// values, symbol copies, work-plane flips and the combining of forms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public enum FillPatternTarget
    {
        Drafting,
        Model
    }

    public enum FillPatternHostOrientation
    {
        ToView,
        ToHost,
        AsText,
        AsInLegacy
    }

    /// <summary>One family of parallel lines of a fill pattern: its origin, angle, spacing, shift and dashes.</summary>
    public partial class FillGrid
    {
        private List<double> _segments = new List<double>();

        public UV Origin { get; set; } = UV.Zero;
        public double Angle { get; set; }
        public double Offset { get; set; }
        public double Shift { get; set; }

        public void SetSegments(IList<double> segments) => _segments = segments.ToList();

        public IList<double> GetSegments() => _segments.ToList();
    }

    public partial class FillPattern
    {
        private List<FillGrid> _grids = new List<FillGrid>();

        public FillPattern(string name, FillPatternTarget target, FillPatternHostOrientation hostOrientation)
        {
            Name = name;
            Target = target;
            HostOrientation = hostOrientation;
        }

        public string Name { get; set; }
        public FillPatternTarget Target { get; set; }
        public FillPatternHostOrientation HostOrientation { get; set; }

        public void SetFillGrids(IList<FillGrid> fillGrids) => _grids = fillGrids.ToList();

        public IList<FillGrid> GetFillGrids() => _grids.ToList();
    }

    public partial class FillPatternElement
    {
        private FillPattern _fillPattern;

        /// <summary>A fill pattern element of the pattern's name, added to the document.</summary>
        public static FillPatternElement Create(Document document, FillPattern fillPattern) =>
            new FillPatternElement(document) { Name = fillPattern.Name, _fillPattern = fillPattern };

        public FillPattern GetFillPattern() => _fillPattern;
    }

    public partial class Material
    {
        public ElementId SurfacePatternId { get; set; } = ElementId.InvalidElementId;
        public bool UseRenderAppearanceForShading { get; set; }
    }

    /// <summary>Groups transactions into one undo step; there is no undo here, so it only keeps its state.</summary>
    public partial class TransactionGroup : IDisposable
    {
        private TransactionStatus _status;

        public TransactionGroup(Document document, string name)
        {
            Document = document;
            Name = name;
        }

        public Document Document { get; }
        public string Name { get; }

        public TransactionStatus Start() => _status = TransactionStatus.Started;

        public TransactionStatus Assimilate() => _status = TransactionStatus.Committed;

        public TransactionStatus RollBack() => _status = TransactionStatus.RolledBack;

        public void Dispose()
        {
            if (_status == TransactionStatus.Started)
                RollBack();
        }
    }

    public partial class Transaction
    {
        public bool HasStarted() => _status == TransactionStatus.Started;
    }

    /// <summary>The document's project information, an element of its own.</summary>
    public partial class ProjectInfo : Element
    {
        internal ProjectInfo(Document document) : base(document) { }
    }

    public partial class Document
    {
        private ProjectInfo _projectInformation;

        public ProjectInfo ProjectInformation => _projectInformation ?? (_projectInformation = new ProjectInfo(this));

        /// <summary>Joins the forms into one combination, which is added to the document.</summary>
        public GeomCombination CombineElements(CombinableElementArray members)
        {
            if (members == null || members.Size < 2)
                throw new Exceptions.ArgumentException("At least two elements are needed to combine.");
            return new GeomCombination(this, members);
        }
    }

    public partial class Element
    {
        /// <summary>The built-in parameter, kept under its name.</summary>
        public Parameter get_Parameter(BuiltInParameter parameterId) => AddParameter(parameterId.ToString());
    }

    public partial class Parameter
    {
        private ElementId _elementId = ElementId.InvalidElementId;

        public bool Set(ElementId value)
        {
            _elementId = value;
            return true;
        }

        public ElementId AsElementId() => _elementId;
    }

    public partial class FamilySymbol
    {
        /// <summary>A new type of the same family under the name.</summary>
        public ElementType Duplicate(string name) => new FamilySymbol(Family) { Name = name };
    }

    public partial class FamilyInstance
    {
        public bool IsWorkPlaneFlipped { get; set; }
    }

    public partial class ElementArray<T>
    {
        [IndexerName("Items")]
        public T this[int index] => _items[index];
    }

    public partial class CombinableElementArray : ElementArray<GenericForm> { }

    /// <summary>Forms joined into one: the members it was made of.</summary>
    public partial class GeomCombination : Element
    {
        internal GeomCombination(Document document, CombinableElementArray members) : base(document)
        {
            AllMembers = members;
        }

        public CombinableElementArray AllMembers { get; }
    }
}
