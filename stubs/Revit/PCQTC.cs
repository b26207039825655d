// Stand-in for the Revit host (not Revit): what the infill wall family (PCQTC) calls beyond the rest:
// transaction groups, joined forms, type duplicates and type parameters, built-in parameters kept by
// name, flipped work planes, the project's information element and the placement prompt.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    /// <summary>Groups transactions into one undo step; there is no undo here, only its status.</summary>
    public partial class TransactionGroup : System.IDisposable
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

        public TransactionStatus Assimilate()
        {
            if (_status != TransactionStatus.Started)
                throw new Exceptions.InvalidOperationException("The transaction group has not been started.");
            return _status = TransactionStatus.Committed;
        }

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

    /// <summary>Forms to join; any element here, as forms are elements in this stand-in.</summary>
    public partial class CombinableElementArray : ElementArray<Element> { }

    /// <summary>Forms joined into one: the elements it was made of.</summary>
    public partial class GeomCombination : Element
    {
        internal GeomCombination(Document document, IEnumerable<Element> elements) : base(document)
        {
            AllMembers = elements.ToList();
        }

        public IList<Element> AllMembers { get; }
    }

    public partial class Document
    {
        public GeomCombination CombineElements(CombinableElementArray members) => new GeomCombination(this, members);

        private ProjectInfo _projectInformation;

        /// <summary>The element holding the project's own data, made with the document's first look.</summary>
        public ProjectInfo ProjectInformation => _projectInformation ?? (_projectInformation = new ProjectInfo(this));
    }

    public partial class ProjectInfo : Element
    {
        internal ProjectInfo(Document document) : base(document) { }
    }

    public partial class Element
    {
        /// <summary>A built-in parameter, kept by its name like any other.</summary>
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
        public ElementType Duplicate(string name)
        {
            if (Family.GetFamilySymbolIds().Select(Document.GetElement).Any(s => s.Name == name))
                throw new Exceptions.ArgumentException("The name is already in use for this element type.");
            return new FamilySymbol(Family) { Name = name };
        }

        /// <summary>A type has the parameters its family defines.</summary>
        public new Parameter LookupParameter(string name) =>
            base.LookupParameter(name) ?? (Family.ParameterNames.Contains(name) ? AddParameter(name) : null);
    }

    public partial class GenericForm
    {
        /// <summary>A form has its material parameter (材质) besides those set on it.</summary>
        public new Parameter LookupParameter(string name) =>
            base.LookupParameter(name) ?? (name == "材质" ? AddParameter(name) : null);
    }

    public partial class FamilyInstance
    {
        /// <summary>An instance hosted on a face can have its work plane flipped.</summary>
        public bool CanFlipWorkPlane => HostFace != null;

        public bool IsWorkPlaneFlipped { get; set; }
    }

    public partial class ReferenceArray
    {
        public Reference this[int index] => get_Item(index);
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;

    public partial class UIDocument
    {
        /// <summary>
        /// There is no user to click here: the instance goes where one click at the origin puts it,
        /// then the prompt ends as Revit's does when the user presses Esc.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            Document.Create.NewFamilyInstance(XYZ.Zero, familySymbol, StructuralType.NonStructural);
            throw new Exceptions.OperationCanceledException("The user aborted the placement.");
        }
    }
}
