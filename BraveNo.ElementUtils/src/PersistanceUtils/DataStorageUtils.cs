using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace BraveNo.ElementUtils.PersistanceUtils
{
    /// <summary>
    /// Entities of a schema kept on the document's DataStorage elements.
    /// </summary>
    public static class DataStorageUtils
    {
        private static IEnumerable<DataStorage> StoragesWith(Document doc, Schema schema)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Cast<DataStorage>()
                .Where(x => x.GetEntity(schema)?.IsValid() == true);
        }

        /// <summary>
        /// The schema's entities on every DataStorage, in collector order.
        /// </summary>
        public static List<Entity> GetSchemaEntities(Document doc, Schema schema)
        {
            return StoragesWith(doc, schema).Select(x => x.GetEntity(schema)).ToList();
        }

        /// <summary>
        /// The first of the schema's entities, or null.
        /// </summary>
        public static Entity GetSchemaEntity(Document doc, Schema schema)
        {
            return GetSchemaEntities(doc, schema).FirstOrDefault();
        }

        /// <summary>
        /// Deletes the DataStorage elements that hold the schema's entities (needs a transaction).
        /// </summary>
        public static void DeleteDataStorageElementsForSchema(Document doc, Schema schema)
        {
            var ids = StoragesWith(doc, schema).Select(x => x.Id).ToList();
            if (ids.Count > 0)
            {
                doc.Delete(ids);
            }
        }

        /// <summary>
        /// Removes the schema's entity from every DataStorage, keeping the elements.
        /// </summary>
        public static void DeleteSchemaEntity(Document doc, Schema schema)
        {
            foreach (var storage in StoragesWith(doc, schema).ToList())
            {
                storage.DeleteEntity(schema);
            }
        }
    }
}
