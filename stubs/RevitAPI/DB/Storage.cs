// Stand-in for the host's API (Revit): extensible storage (schemas, entities kept on elements, data storage elements).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public = 1,
        Vendor = 2,
        Application = 3,
    }

    /// <summary>A schema: a GUID, a name and named fields. Schemas are known to the whole session.</summary>
    public partial class Schema
    {
        private static readonly Dictionary<Guid, Schema> known = new Dictionary<Guid, Schema>();
        internal readonly List<Field> fields = new List<Field>();

        internal Schema(Guid guid, string name)
        {
            GUID = guid;
            SchemaName = name;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }
        public string Documentation { get; internal set; }
        public string VendorId { get; internal set; }
        public bool IsValidObject => true;

        public Field GetField(string name) => fields.FirstOrDefault(f => f.FieldName == name);
        public IList<Field> ListFields() => fields.ToList();

        public static Schema Lookup(Guid guid)
        {
            lock (known) return known.TryGetValue(guid, out Schema schema) ? schema : null;
        }

        public static IList<Schema> ListSchemas()
        {
            lock (known) return known.Values.ToList();
        }

        /// <summary>The known schema of the GUID, or this one made known.</summary>
        internal static Schema Register(Schema schema)
        {
            lock (known)
            {
                if (known.TryGetValue(schema.GUID, out Schema existing)) return existing;
                known[schema.GUID] = schema;
                return schema;
            }
        }
    }

    public partial class Field
    {
        internal Field(Schema schema, string name, Type valueType) { Schema = schema; FieldName = name; ValueType = valueType; }

        public Schema Schema { get; }
        public string FieldName { get; }
        public Type ValueType { get; }
    }

    public partial class FieldBuilder
    {
        internal FieldBuilder(string name, Type type) { Name = name; Type = type; }

        internal string Name { get; }
        internal Type Type { get; }
        internal string Documentation { get; private set; }

        public FieldBuilder SetDocumentation(string documentation)
        {
            Documentation = documentation;
            return this;
        }
    }

    public partial class SchemaBuilder
    {
        private readonly Guid guid;
        private readonly List<FieldBuilder> fields = new List<FieldBuilder>();
        private string name, documentation, vendorId;

        public SchemaBuilder(Guid guid) { this.guid = guid; }

        public SchemaBuilder SetSchemaName(string schemaName) { name = schemaName; return this; }
        public SchemaBuilder SetDocumentation(string text) { documentation = text; return this; }
        public SchemaBuilder SetVendorId(string vendor) { vendorId = vendor; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) => this;

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            var field = new FieldBuilder(fieldName, fieldType);
            fields.Add(field);
            return field;
        }

        /// <summary>The schema; a GUID already known gives the known schema.</summary>
        public Schema Finish()
        {
            if (string.IsNullOrEmpty(name)) throw new InvalidOperationException("The schema has no name.");
            var schema = new Schema(guid, name) { Documentation = documentation, VendorId = vendorId };
            foreach (FieldBuilder field in fields) schema.fields.Add(new Field(schema, field.Name, field.Type));
            return Schema.Register(schema);
        }
    }

    /// <summary>Values of a schema's fields; elements keep a copy (Element.SetEntity / GetEntity).</summary>
    public partial class Entity
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity() { }

        public Entity(Schema schema) { Schema = schema; }

        public Entity(Guid guid) { Schema = Schema.Lookup(guid); }

        public Schema Schema { get; private set; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;

        public bool IsValid() => Schema != null;
        public bool IsValidObject => true;

        public FieldType Get<FieldType>(string fieldName) => Get<FieldType>(FieldOf(fieldName));

        public FieldType Get<FieldType>(Field field)
        {
            CheckType(field, typeof(FieldType));
            return values.TryGetValue(field.FieldName, out object value) ? (FieldType)value : default(FieldType);
        }

        public void Set<FieldType>(string fieldName, FieldType value) => Set(FieldOf(fieldName), value);

        public void Set<FieldType>(Field field, FieldType value)
        {
            CheckType(field, typeof(FieldType));
            values[field.FieldName] = value;
        }

        public void Clear(string fieldName) => values.Remove(fieldName);

        private Field FieldOf(string fieldName)
        {
            if (Schema == null) throw new InvalidOperationException("The entity is not valid.");
            return Schema.GetField(fieldName) ?? throw new ArgumentException("The schema has no field " + fieldName + ".");
        }

        private static void CheckType(Field field, Type type)
        {
            if (field.ValueType != type) throw new InvalidOperationException("The field " + field.FieldName + " holds " + field.ValueType.Name + ".");
        }

        internal Entity Copy() => new Entity { Schema = Schema, values = new Dictionary<string, object>(values) };
    }

    /// <summary>An element that only carries entities.</summary>
    public partial class DataStorage : Element
    {
        public DataStorage(Document document) : base(document) { }

        public static DataStorage Create(Document document)
        {
            document.CheckModifiable();
            return new DataStorage(document);
        }
    }
}
