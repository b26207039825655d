// Stand-in for the Revit host (not Revit): what the slab editing commands call beyond the rest:
// transaction groups, project information (the document's own data), the combining of forms,
// element-id parameter values, copies of a symbol, and copying an instance.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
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
        /// <summary>A new type of the same family under the name, with the family's parameters.</summary>
        public ElementType Duplicate(string name)
        {
            var symbol = new FamilySymbol(Family) { Name = name };
            foreach (string parameter in Family.ParameterNames)
                symbol.AddParameter(parameter);
            return symbol;
        }
    }

    public partial class Element
    {
        /// <summary>Takes the other element's parameter values and stored data.</summary>
        internal void CopyFrom(Element other)
        {
            foreach (KeyValuePair<string, Parameter> p in other._parameters)
                AddParameter(p.Key).CopyFrom(p.Value);
            foreach (KeyValuePair<Guid, ExtensibleStorage.Entity> e in other._entities)
                _entities[e.Key] = e.Value.Copy();
        }
    }

    public partial class Parameter
    {
        internal void CopyFrom(Parameter other)
        {
            _value = other._value;
            _string = other._string;
            _elementId = other._elementId;
        }
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>A copy of the family instance moved by the translation: same type, host, parameters and data.</summary>
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation)
        {
            if (!(document.GetElement(elementToCopy) is FamilyInstance source))
                throw new Exceptions.ArgumentException("The element cannot be copied.");
            Location location = source.Location;
            if (location is LocationPoint point)
                location = new LocationPoint { Point = point.Point + translation, Rotation = point.Rotation };
            else if (location is LocationCurve curve)
                location = new LocationCurve { Curve = curve.Curve.CreateTransformed(Transform.CreateTranslation(translation)) };
            var copy = new FamilyInstance(source.Symbol)
            {
                Location = location,
                HostFace = source.HostFace,
                HandOrientation = source.HandOrientation
            };
            copy.CopyFrom(source);
            return new List<ElementId> { copy.Id };
        }
    }
}
