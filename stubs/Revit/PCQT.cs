// Stand-in for the Revit host (not Revit): what the PCQT wall commands call beyond the rest.
// Transaction groups, built-in parameters kept by name like the others, element-id parameter
// values, project information, symbol copies, work-plane flips, and family placement, which needs
// a user to click.
using System;
using System.Collections.Generic;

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
        /// <summary>An instance placed on a face (a work plane) can be flipped.</summary>
        public bool CanFlipWorkPlane => HostFace != null;

        public bool IsWorkPlaneFlipped { get; set; }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;

    public partial class UIDocument
    {
        /// <summary>
        /// Revit lets the user place instances of the symbol; there is no user here, so this ends as
        /// Revit's does when the user presses Esc.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol) =>
            throw new Exceptions.OperationCanceledException("The user aborted the placement.");
    }
}
