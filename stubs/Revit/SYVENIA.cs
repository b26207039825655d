// Stand-in for the Revit host (not Revit): what the SYVENIA shear-wall commands call beyond the
// rest: fill patterns (their grids kept as given) and a material's surface pattern.
using System;
using System.Collections.Generic;
using System.Linq;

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
}

namespace Autodesk.Revit.DB
{
    /// <summary>Groups transactions; Assimilate merges them into one. Nothing is undone on RollBack.</summary>
    public partial class TransactionGroup : IDisposable
    {
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document, string name)
        {
            Document = document;
            Name = name;
        }

        public Document Document { get; }
        public string Name { get; }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction group has already been started.");
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Assimilate() => Finish(TransactionStatus.Committed);

        public TransactionStatus Commit() => Finish(TransactionStatus.Committed);

        public TransactionStatus RollBack() => Finish(TransactionStatus.RolledBack);

        public bool HasStarted() => _status == TransactionStatus.Started;

        public TransactionStatus GetStatus() => _status;

        private TransactionStatus Finish(TransactionStatus status)
        {
            if (_status != TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction group has not been started.");
            return _status = status;
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started)
                _status = TransactionStatus.RolledBack;
        }
    }

    public partial class Transaction
    {
        public bool HasStarted() => GetStatus() == TransactionStatus.Started;
    }

    public partial class Document
    {
        private ProjectInfo _projectInformation;

        /// <summary>The document's project information element, made the first time it is asked for.</summary>
        public ProjectInfo ProjectInformation => _projectInformation ?? (_projectInformation = new ProjectInfo(this));

        /// <summary>Combines the forms of a family document into one geometry combination.</summary>
        public GeomCombination CombineElements(CombinableElementArray members)
        {
            if (!IsFamilyDocument)
                throw new Exceptions.InvalidOperationException("This document is not a family document.");
            if (members.Size < 2)
                throw new Exceptions.ArgumentException("At least two elements are needed to combine.");
            var combination = new GeomCombination(this);
            foreach (GenericForm form in members)
                combination.AllMembers.Append(form);
            return combination;
        }
    }

    public partial class ProjectInfo : Element
    {
        internal ProjectInfo(Document document) : base(document) { }
    }

    /// <summary>The forms that can be combined; an extrusion, sweep or other generic form.</summary>
    public partial class CombinableElementArray : ElementArray<GenericForm>
    {
        public GenericForm this[int index] => get_Item(index);
    }

    public partial class GeomCombination : Element
    {
        internal GeomCombination(Document document) : base(document) { }

        public CombinableElementArray AllMembers { get; } = new CombinableElementArray();
    }

    public partial class Parameter
    {
        public bool Set(ElementId value)
        {
            _value = value.IntegerValue;
            return true;
        }

        public ElementId AsElementId() => new ElementId((int)_value);
    }

    public partial class FamilySymbol
    {
        /// <summary>A new type of the same family under the name.</summary>
        public ElementType Duplicate(string name) => new FamilySymbol(Family) { Name = name };
    }
}
