using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// The openings add-in keeps its wall/duct pairs in the document's extensible storage.
    /// </summary>
    public class ElementPairStorageTests
    {
        [Fact]
        public void Pairs_are_stored_in_chunks_read_back_in_order_and_replaced_on_the_next_save()
        {
            var doc = new Document();
            var wall = new Wall(doc);
            var pairs = Enumerable.Range(0, 102).Select(_ => new ElementPair(new Duct(doc), wall)).ToList();

            Save(doc, pairs);
            // Chunks of 1, 100 and 1 pairs, each on its own storage element.
            Assert.Equal(3, new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Count());
            List<ElementPair> read = ElementPairCollection.ReadElementPairCollectionForDocument(doc);
            Assert.Equal(pairs.Select(p => p.PairGuid), read.Select(p => p.PairGuid));
            Assert.All(read, p => Assert.Equal(wall.Id.IntegerValue, p.HostElement.OriginalId));

            Save(doc, pairs.Take(1).ToList());
            Assert.Equal(new[] { pairs[0].PairGuid }, ElementPairCollection.ReadElementPairCollectionForDocument(doc).Select(p => p.PairGuid));
        }

        [Fact]
        public void Damper_pairs_stored_in_a_form_this_version_cannot_read_are_kept_when_new_pairs_are_saved()
        {
            var doc = new Document();
            const string stored = "<DampersCollection><ElementPairs><ElementPair><Id>first</Id></ElementPair></ElementPairs></DampersCollection>";
            using (var t = new Transaction(doc, "pairs"))
            {
                t.Start();
                var entity = new Entity(DampersCollection.GetOrCreateSchema());
                entity.Set(DampersCollection.FieldName, stored);
                DataStorage.Create(doc).SetEntity(entity);
                DampersCollection.SaveElementPairs(doc, new List<ElementPair> { new ElementPair(new Duct(doc), new Wall(doc)) });
                t.Commit();
            }

            Assert.Equal(stored, DampersCollection.GetSchemaEntity(doc).Get<string>(DampersCollection.FieldName));
        }

        [Fact]
        public void Opening_pairs_stored_in_a_form_this_version_cannot_read_are_kept_when_changed_pairs_are_saved()
        {
            var doc = new Document();
            const string stored = "<ElementPairCollection><ElementPairs><ElementPair><Id>first</Id></ElementPair></ElementPairs></ElementPairCollection>";
            using (var t = new Transaction(doc, "pairs"))
            {
                t.Start();
                var entity = new Entity(ElementPairCollection.GetOrCreateSchema());
                entity.Set(ElementPairCollection.FieldName, stored);
                DataStorage.Create(doc).SetEntity(entity);
                ElementPairCollection.SaveElementPairsWithUpdateExisting(doc, new List<ElementPair> { new ElementPair(new Duct(doc), new Wall(doc)) });
                t.Commit();
            }

            Assert.Equal(stored, Assert.Single(new FilteredElementCollector(doc).OfClass(typeof(DataStorage))).GetEntity(ElementPairCollection.GetOrCreateSchema()).Get<string>(ElementPairCollection.FieldName));
        }

        private static void Save(Document doc, List<ElementPair> pairs)
        {
            using (var t = new Transaction(doc, "pairs"))
            {
                t.Start();
                ElementPairCollection.SavePairs(doc, pairs);
                t.Commit();
            }
        }
    }
}
