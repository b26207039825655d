// Stand-in for the Revit host (not Revit): picking. There is no user to click here: a pick takes
// the first element of the current selection (SetElementIds) that the filter allows, and throws
// OperationCanceledException, as Revit does when the user presses Esc, where none does.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Element = 1
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        private readonly UIDocument _document;
        private List<ElementId> _selected = new List<ElementId>();

        internal Selection(UIDocument document)
        {
            _document = document;
        }

        public void SetElementIds(ICollection<ElementId> elementIds) => _selected = elementIds.ToList();

        private IEnumerable<Element> Allowed(ISelectionFilter filter) =>
            _selected.Select(_document.Document.GetElement).Where(e => e != null && (filter == null || filter.AllowElement(e)));

        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            Element element = Allowed(selectionFilter).FirstOrDefault()
                ?? throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return new Reference(element);
        }

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            var picked = Allowed(selectionFilter).Select(e => new Reference(e)).ToList();
            if (picked.Count == 0)
                throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return picked;
        }
    }
}
