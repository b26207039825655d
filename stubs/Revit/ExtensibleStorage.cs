// Stand-in for the Revit host (not Revit): extensible storage. Schemas are registered by GUID
// when built; each element keeps one entity per schema (see Element).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public = 1,
        Vendor = 2,
        Application = 3
    }

    public partial class Field
    {
        internal Field(Schema schema, string name, Type valueType)
        {
            Schema = schema;
            FieldName = name;
            ValueType = valueType;
        }

        public Schema Schema { get; }
        public string FieldName { get; }
        public Type ValueType { get; }
    }

    public partial class FieldBuilder
    {
        internal FieldBuilder(string name, Type valueType)
        {
            FieldName = name;
            ValueType = valueType;
        }

        internal string FieldName { get; }
        internal Type ValueType { get; }
        internal UnitType? UnitType { get; private set; }
        internal string Documentation { get; private set; }

        public FieldBuilder SetUnitType(UnitType unitType)
        {
            UnitType = unitType;
            return this;
        }

        public FieldBuilder SetDocumentation(string documentation)
        {
            Documentation = documentation;
            return this;
        }
    }

    public partial class Schema
    {
        private static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();
        private readonly Dictionary<string, Field> _fields = new Dictionary<string, Field>();

        internal Schema(Guid guid, string name, IEnumerable<FieldBuilder> fields)
        {
            GUID = guid;
            SchemaName = name;
            foreach (FieldBuilder f in fields)
                _fields[f.FieldName] = new Field(this, f.FieldName, f.ValueType);
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        /// <summary>The registered schema, or null.</summary>
        public static Schema Lookup(Guid guid) => Registry.TryGetValue(guid, out Schema schema) ? schema : null;

        internal static Schema Register(Schema schema)
        {
            // A schema once registered keeps its definition; building it again returns the first.
            if (Registry.TryGetValue(schema.GUID, out Schema known))
                return known;
            Registry[schema.GUID] = schema;
            return schema;
        }

        /// <summary>The field of that name, or null.</summary>
        public Field GetField(string name) => _fields.TryGetValue(name, out Field field) ? field : null;
    }

    public partial class SchemaBuilder
    {
        private readonly Guid _guid;
        private readonly List<FieldBuilder> _fields = new List<FieldBuilder>();
        private string _name;

        public SchemaBuilder(Guid guid)
        {
            _guid = guid;
        }

        /// <summary>
        /// Access levels and the vendor id are ignored in this stub; Revit stores them and uses
        /// them to limit who may read and write the entities.
        /// </summary>
        public void SetReadAccessLevel(AccessLevel level) { }
        public void SetWriteAccessLevel(AccessLevel level) { }
        public void SetSchemaName(string name) => _name = name;
        public void SetVendorId(string vendorId) { }

        public FieldBuilder AddSimpleField(string name, Type type)
        {
            var field = new FieldBuilder(name, type);
            _fields.Add(field);
            return field;
        }

        public Schema Finish() => Schema.Register(new Schema(_guid, _name, _fields));
    }

    public partial class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>An invalid entity: one with no schema.</summary>
        public Entity() { }

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Schema Schema { get; }

        internal bool IsValid() => Schema != null;

        internal Entity Copy()
        {
            var copy = new Entity(Schema);
            foreach (var pair in _values)
                copy._values[pair.Key] = pair.Value;
            return copy;
        }

        public void Set<FieldType>(Field field, FieldType value)
        {
            if (field == null || field.Schema != Schema)
                throw new Exceptions.ArgumentException("The field does not belong to this entity's schema.");
            _values[field.FieldName] = value;
        }

        /// <summary>A value given in display units, kept in internal units (feet).</summary>
        public void Set<FieldType>(Field field, FieldType value, DisplayUnitType unit) =>
            Set(field, (XYZ)(object)value / PerFoot(unit));

        /// <summary>
        /// Only XYZ values in meters convert here, for Get and Set alike; Revit's overloads take
        /// any field type that carries units and any display unit.
        /// </summary>
        public FieldType Get<FieldType>(Field field, DisplayUnitType unit) => (FieldType)(object)(Get<XYZ>(field) * PerFoot(unit));

        /// <summary>How many of the unit make one foot.</summary>
        private static double PerFoot(DisplayUnitType unit)
        {
            switch (unit)
            {
                case DisplayUnitType.DUT_METERS:
                    return 0.3048;
                default:
                    throw new Exceptions.ArgumentException("Unsupported unit.");
            }
        }

        public FieldType Get<FieldType>(Field field)
        {
            if (!IsValid())
                throw new Exceptions.InvalidOperationException("The entity is not valid.");
            if (field == null || field.Schema != Schema)
                throw new Exceptions.ArgumentException("The field does not belong to this entity's schema.");
            return _values.TryGetValue(field.FieldName, out object value) ? (FieldType)value : default(FieldType);
        }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>Passes the elements that hold an entity of the schema.</summary>
    public partial class ExtensibleStorageFilter : ElementFilter
    {
        private readonly System.Guid _schemaGuid;

        public ExtensibleStorageFilter(System.Guid schemaGuid)
        {
            _schemaGuid = schemaGuid;
        }

        public override bool PassesElement(Element element) => element.GetEntitySchemaGuids().Contains(_schemaGuid);
    }
}
