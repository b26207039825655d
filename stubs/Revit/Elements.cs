// Stand-in for the Revit host (not Revit): a document that keeps its elements in memory, the
// element base class and the collector that filters them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class ElementId : IComparable<ElementId>
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public ElementId(BuiltInCategory category) : this((int)category) { }

        public ElementId(BuiltInParameter parameter) : this((int)parameter) { }

        public int IntegerValue { get; }

        public static ElementId InvalidElementId => new ElementId(-1);

        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public override bool Equals(object obj) => obj is ElementId id && id.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public static bool operator ==(ElementId a, ElementId b) => a?.IntegerValue == b?.IntegerValue;
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public override string ToString() => IntegerValue.ToString();
    }

    public partial class Reference
    {
        public Reference(Element element)
        {
            ElementId = element.Id;
        }

        public ElementId ElementId { get; }
    }

    public partial class Element
    {
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();

        /// <summary>
        /// A public constructor adds the element to the document at once, with the next id from 1
        /// upwards and no transaction, unlike Revit, where elements come from the API's create
        /// methods inside an open transaction.
        /// </summary>
        public Element(Document document)
        {
            Document = document;
            document?.Add(this);
        }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; }
        public virtual string Name { get; set; } = string.Empty;
        public Category Category { get; set; }
        private Location _location;

        /// <summary>
        /// Settable in this stub, and setting it only marks the element modified, unlike Revit,
        /// whose Location has only a getter.
        /// </summary>
        public Location Location
        {
            get => _location;
            set
            {
                _location = value;
                Document?.Modified(this);
            }
        }

        /// <summary>The element's entity for the schema, or an invalid entity where it has none.</summary>
        public Entity GetEntity(Schema schema)
        {
            if (schema == null)
                throw new Exceptions.ArgumentException("schema is null");
            return _entities.TryGetValue(schema.GUID, out Entity entity) ? entity.Copy() : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid())
                throw new Exceptions.ArgumentException("The entity is not valid.");
            _entities[entity.Schema.GUID] = entity.Copy();
            Document?.Modified(this);
        }

        public bool DeleteEntity(Schema schema)
        {
            if (schema == null)
                throw new Exceptions.ArgumentException("schema is null");
            return _entities.Remove(schema.GUID);
        }

        public IList<Guid> GetEntitySchemaGuids() => _entities.Keys.ToList();

        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        /// <summary>The parameter of that name, or null where the element has none.</summary>
        public Parameter LookupParameter(string name) => _parameters.TryGetValue(name, out Parameter p) ? p : null;

        /// <summary>Gives the element a parameter, as its family or type defines it.</summary>
        internal Parameter AddParameter(string name)
        {
            if (!_parameters.TryGetValue(name, out Parameter p))
                _parameters[name] = p = new Parameter(name);
            return p;
        }

        /// <summary>What the element was made of: its solids and curves.</summary>
        internal List<GeometryObject> Geometry { get; } = new List<GeometryObject>();

        /// <summary>
        /// The options are ignored here and the stored geometry is given as it is, unlike Revit,
        /// where the options choose detail level, view and references.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => new GeometryElement(Geometry);

        /// <summary>The face a reference to this element's geometry points at.</summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference.Face;
    }

    public partial class Parameter
    {
        private double _value;

        internal Parameter(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Every Set here returns true, and the number and the string are kept apart, unlike Revit,
        /// where a parameter has one storage type and setting another kind does not succeed.
        /// </summary>
        public bool Set(double value)
        {
            _value = value;
            return true;
        }

        public double AsDouble() => _value;

        public bool Set(int value) => Set((double)value);

        public int AsInteger() => (int)_value;

        private string _string;

        public bool Set(string value)
        {
            _string = value;
            return true;
        }

        public string AsString() => _string;
    }

    public partial class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> _objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects)
        {
            _objects = objects.ToList();
        }

        public IEnumerator<GeometryObject> GetEnumerator() => _objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Category
    {
        public string Name { get; set; }
        public ElementId Id { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Location
    {
    }

    public partial class LocationCurve : Location
    {
        public Curve Curve { get; set; }
    }

    public partial class LocationPoint : Location
    {
        public XYZ Point { get; set; }
        public double Rotation { get; set; }
    }

    public partial class Document
    {
        private readonly Dictionary<int, Element> _elements = new Dictionary<int, Element>();
        private int _nextId = 1;

        public Document(ApplicationServices.Application application = null)
        {
            Application = application ?? new ApplicationServices.Application();
            FamilyCreate = new Creation.FamilyItemFactory(this);
        }

        public ApplicationServices.Application Application { get; }
        public Creation.FamilyItemFactory FamilyCreate { get; }
        public string Title { get; set; } = "Project1";
        public bool IsFamilyDocument { get; set; }
        public View ActiveView { get; set; }

        internal void Add(Element element)
        {
            element.Id = new ElementId(_nextId++);
            _elements[element.Id.IntegerValue] = element;
            Added(element);
        }

        internal IEnumerable<Element> Elements => _elements.Values;

        public Element GetElement(ElementId id) =>
            id != null && _elements.TryGetValue(id.IntegerValue, out Element element) ? element : null;

        public Element GetElement(Reference reference) => GetElement(reference?.ElementId);

        /// <summary>
        /// Loads the family file: a family named after the file, with one type, and the parameters
        /// the file names, one a line ('#' starts a comment). False where there is no such file.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            // Reads the file as lines of text, not as a family file, and loads a new family each
            // time the same file is given, unlike Revit, which returns false for a family already
            // loaded.
            family = null;
            if (!System.IO.File.Exists(filename))
                return false;
            family = new Family(this) { Name = System.IO.Path.GetFileNameWithoutExtension(filename) };
            foreach (string line in System.IO.File.ReadAllLines(filename).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                family.ParameterNames.Add(line);
            new FamilySymbol(family) { Name = family.Name };
            return true;
        }
    }

    public partial class View : Element
    {
        public View(Document document) : base(document) { }

        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ RightDirection { get; set; } = XYZ.BasisX;
        public XYZ UpDirection { get; set; } = XYZ.BasisY;
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;

        private readonly Dictionary<ElementId, bool> _filters = new Dictionary<ElementId, bool>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> _overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        public void AddFilter(ElementId filterElementId) => _filters[filterElementId] = true;

        public void SetFilterVisibility(ElementId filterElementId, bool visibility)
        {
            if (!_filters.ContainsKey(filterElementId))
                throw new Exceptions.ArgumentException("The filter is not applied to this view.");
            _filters[filterElementId] = visibility;
        }

        public void SetFilterOverrides(ElementId filterElementId, OverrideGraphicSettings settings)
        {
            if (!_filters.ContainsKey(filterElementId))
                throw new Exceptions.ArgumentException("The filter is not applied to this view.");
            _overrides[filterElementId] = settings;
        }
    }

    public partial class View3D : View
    {
        public View3D(Document document) : base(document) { }
    }

    /// <summary>Filters a document's elements; each call narrows the set.</summary>
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _elements = _elements.Where(type.IsInstanceOfType);
            return this;
        }


        /// <summary>
        /// Iterating with no filter gives every element here, unlike Revit, which throws until a
        /// filter is applied.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => _elements.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
