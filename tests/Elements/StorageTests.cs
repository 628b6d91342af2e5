using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using BraveNo.ElementUtils.ExtensibleStorageUtils;
using BraveNo.ElementUtils.PersistanceUtils;
using Xunit;

namespace Tests.Elements
{
    /// <summary>
    /// The storage the openings add-in keeps its pairs in: one text field of a schema on
    /// DataStorage elements.
    /// </summary>
    public class StorageTests
    {
        [Fact]
        public void Entities_of_a_schema_are_found_and_their_storage_deleted()
        {
            var doc = new Document();
            var guid = Guid.NewGuid();
            var schema = SchemaUtils.GetOrCreateSchema("Pairs", guid, "Xml", "test");
            Assert.Same(schema, SchemaUtils.GetOrCreateSchema("Pairs", guid, "Xml", "test"));
            var other = SchemaUtils.GetOrCreateSchema("Other", Guid.NewGuid(), "Xml", "test");

            using (var t = new Transaction(doc, "store"))
            {
                t.Start();
                foreach (var (s, text) in new[] { (schema, "a"), (schema, "b"), (other, "c") })
                {
                    var entity = new Entity(s);
                    entity.Set("Xml", text);
                    DataStorage.Create(doc).SetEntity(entity);
                }
                t.Commit();
            }

            var entities = DataStorageUtils.GetSchemaEntities(doc, schema);
            Assert.Equal(new[] { "a", "b" }, new[] { entities[0].Get<string>("Xml"), entities[1].Get<string>("Xml") });

            using (var t = new Transaction(doc, "delete"))
            {
                t.Start();
                DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema);
                t.Commit();
            }
            Assert.Empty(DataStorageUtils.GetSchemaEntities(doc, schema));
            Assert.Equal("c", DataStorageUtils.GetSchemaEntity(doc, other).Get<string>("Xml"));
        }
    }
}
