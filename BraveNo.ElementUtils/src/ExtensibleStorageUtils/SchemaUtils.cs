using System;

using Autodesk.Revit.DB.ExtensibleStorage;

namespace BraveNo.ElementUtils.ExtensibleStorageUtils
{
    public static class SchemaUtils
    {
        /// <summary>
        /// The registered schema of that GUID, else a new one with one text field.
        /// </summary>
        public static Schema GetOrCreateSchema(string schemaName, Guid guid, string fieldName, string documentation)
        {
            var schema = Schema.Lookup(guid);
            if (schema != null)
            {
                return schema;
            }
            var builder = new SchemaBuilder(guid);
            builder.SetSchemaName(schemaName);
            builder.SetDocumentation(documentation);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.AddSimpleField(fieldName, typeof(string));
            return builder.Finish();
        }
    }
}
