// Stand-in for the Revit host (not Revit): dynamic model updaters. The registry keeps each
// registered updater and its triggers; committing a transaction that added, changed or deleted an
// element a trigger's filter passes calls that updater's Execute with those ids, as Revit does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class AddInId
    {
        public AddInId(Guid val)
        {
            Guid = val;
        }

        public Guid Guid { get; }
    }

    public partial class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid guid)
        {
            AddInId = addInId;
            Guid = guid;
        }

        public AddInId AddInId { get; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is UpdaterId id && id.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public enum ChangePriority
    {
        FloorsRoofsStructuralWalls,
        DoorsOpeningsWindows,
        FreeStandingComponents,
        Structure,
        MEPFixtures,
        MEPAccessoriesFittingsSegmentsWires,
        MEPSystems,
        Annotations,
        Views,
        GridsLevelsReferencePlanes,
        Connections,
        RoomsSpacesZones,
        Rebar,
        MassingAndSite
    }

    /// <summary>The kinds of change a trigger listens for.</summary>
    public partial class ChangeType
    {
        [Flags]
        internal enum Kind { Addition = 1, Deletion = 2, Geometry = 4, Any = 7 }

        internal ChangeType(Kind kind)
        {
            Kinds = kind;
        }

        internal Kind Kinds { get; }

        public static ChangeType ConcatenateChangeTypes(ChangeType type1, ChangeType type2) => new ChangeType(type1.Kinds | type2.Kinds);
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeType.Kind.Addition);
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeType.Kind.Deletion);
        public static ChangeType GetChangeTypeGeometry() => new ChangeType(ChangeType.Kind.Geometry);
        public static ChangeType GetChangeTypeAny() => new ChangeType(ChangeType.Kind.Any);
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    public partial class UpdaterData
    {
        private readonly Document _document;
        private readonly ICollection<ElementId> _added, _modified, _deleted;

        internal UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            _document = document;
            _added = added;
            _modified = modified;
            _deleted = deleted;
        }

        public Document GetDocument() => _document;
        public ICollection<ElementId> GetAddedElementIds() => _added;
        public ICollection<ElementId> GetModifiedElementIds() => _modified;
        public ICollection<ElementId> GetDeletedElementIds() => _deleted;
    }

    public static partial class UpdaterRegistry
    {
        private class Trigger
        {
            public ElementFilter Filter;
            public ChangeType Change;
        }

        private static readonly Dictionary<UpdaterId, IUpdater> Updaters = new Dictionary<UpdaterId, IUpdater>();
        private static readonly Dictionary<UpdaterId, List<Trigger>> Triggers = new Dictionary<UpdaterId, List<Trigger>>();

        /// <summary>
        /// isOptional is ignored. In Revit it decides whether a document that this updater changed
        /// warns on opening when the updater is missing.
        /// </summary>
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            if (Updaters.ContainsKey(updater.GetUpdaterId()))
                throw new Exceptions.ArgumentException("The updater is already registered.");
            Updaters[updater.GetUpdaterId()] = updater;
            Triggers[updater.GetUpdaterId()] = new List<Trigger>();
        }

        public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, false);

        public static bool IsUpdaterRegistered(UpdaterId id) => Updaters.ContainsKey(id);

        public static void UnregisterUpdater(UpdaterId id)
        {
            Updaters.Remove(id);
            Triggers.Remove(id);
        }

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            if (!Triggers.TryGetValue(id, out List<Trigger> triggers))
                throw new Exceptions.ArgumentException("The updater is not registered.");
            triggers.Add(new Trigger { Filter = filter, Change = change });
        }

        /// <summary>Calls each updater whose triggers pass some of the changes a commit made.</summary>
        internal static void Run(Document document, IList<Element> added, IList<Element> modified, IList<Element> deleted)
        {
            // Updaters run in the dictionary's enumeration order. Revit orders them by
            // GetChangePriority, which this registry never calls.
            foreach (var pair in Triggers.ToList())
            {
                List<ElementId> Passing(IList<Element> elements, ChangeType.Kind kind) => elements
                    .Where(e => pair.Value.Any(t => (t.Change.Kinds & kind) != 0 && t.Filter.PassesElement(e)))
                    .Select(e => e.Id).Distinct().ToList();
                var a = Passing(added, ChangeType.Kind.Addition);
                // Every recorded modification counts as a geometry change here, so a geometry
                // trigger sees all of them; Revit reports only elements whose geometry changed.
                var m = Passing(modified, ChangeType.Kind.Geometry);
                var d = Passing(deleted, ChangeType.Kind.Deletion);
                if (a.Count + m.Count + d.Count > 0 && Updaters.TryGetValue(pair.Key, out IUpdater updater))
                    updater.Execute(new UpdaterData(document, a, m, d));
            }
        }
    }

    public partial class Document
    {
        private readonly List<Element> _added = new List<Element>(), _modified = new List<Element>(), _deleted = new List<Element>();

        internal void Added(Element element) => _added.Add(element);

        internal void Modified(Element element)
        {
            if (!_added.Contains(element))
                _modified.Add(element);
        }

        internal void Deleted(Element element)
        {
            _modified.Remove(element);
            if (!_added.Remove(element))
                _deleted.Add(element);
        }

        /// <summary>Hands the changes of a committed transaction to the updaters.</summary>
        internal void CommitChanges()
        {
            var added = _added.ToList();
            var modified = _modified.Distinct().ToList();
            var deleted = _deleted.ToList();
            // The lists are cleared before the updaters run, so changes recorded while they run
            // are handed on at the next commit. In Revit, an updater's changes become part of the
            // transaction being committed.
            _added.Clear();
            _modified.Clear();
            _deleted.Clear();
            UpdaterRegistry.Run(this, added, modified, deleted);
        }
    }
}

namespace Autodesk.Revit.DB
{
    public abstract partial class ElementFilter
    {
        public abstract bool PassesElement(Element element);
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;

        public ElementClassFilter(Type type)
        {
            _type = type;
        }

        public override bool PassesElement(Element element) => _type.IsInstanceOfType(element);
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory _category;

        public ElementCategoryFilter(BuiltInCategory category)
        {
            _category = category;
        }

        public override bool PassesElement(Element element) => element.Category?.Id.IntegerValue == (int)_category;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> _filters;

        public LogicalOrFilter(IList<ElementFilter> filters)
        {
            _filters = filters;
        }

        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 }) { }

        public override bool PassesElement(Element element) => _filters.Any(f => f.PassesElement(element));
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _elements = _elements.Where(filter.PassesElement);
            return this;
        }
    }
}
