/*
 * Stores the list of opening element pairs in Revit extensible storage, split across several
 * DataStorage elements that each hold an XML-serialized chunk of the list. Reading collects every
 * entity of the schema and joins their pairs. Saving deletes all DataStorage elements of the
 * schema and writes the list again in chunks. SaveElementPairsWithUpdateExisting ties these
 * together: it reads, merges the new pairs through ModelDataAnalyzerOld.UpdateElementPairEntries,
 * then calls SavePairs. The same pair lists can also be loaded from an XML file, either wrapped in
 * this class or as a bare list.
 */
using BraveNo.Utilities.SerializationUtils;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.IO;
using BraveNo.Utilities;
using BraveNo.ElementUtils.PersistanceUtils;
using BraveNo.ElementUtils.ExtensibleStorageUtils;
using System.Xml.Serialization;

namespace BraveNo.Revit.CutOpeningPro.Models.Collections
{
    public class ElementPairCollection
    {
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningOpeningsDataSchema";
        [XmlIgnore]
        public static string FieldName = "CutOpeningOpeningsDataField";

        [XmlIgnore]
        public static string Schema_Documentation = "Schema for Openings and accosiated Element Support";

        [XmlIgnore]
        public static string Schema_GUID = "15EBBD59-67F6-4AA6-8A95-44DC0188ADCD";

        /// <summary>
        /// Defaults to "1.0" on each new instance. It is a public property of the instance that
        /// WriteElementPairCollectionForDocument serializes.
        /// </summary>
        private string _cutOpeningXMLVersion = "1.0";

        public string CutOpeningXMLVersion
        {
            get { return _cutOpeningXMLVersion; }
            set { _cutOpeningXMLVersion = value; }
        }

        private List<ElementPair> _elementPairs;

        public List<ElementPair> ElementPairs
        {
            get
            {
                if (_elementPairs == null)
                {
                    _elementPairs = new List<ElementPair>();
                }
                return _elementPairs;
            }
            set { _elementPairs = value; }
        }

        public ElementPairCollection()
        {
        }

        public ElementPairCollection(List<ElementPair> elementPairs)
        {
            ElementPairs = elementPairs;
        }

        /// <summary>
        /// First tries to read the file as an ElementPairCollection, then, if that yields null, as
        /// a bare List&lt;ElementPair&gt;. An exception in either attempt ends the method with
        /// null, so a file that makes the first attempt throw never reaches the second.
        /// </summary>
        public static List<ElementPair> OpenXmlFile(string filePath)
        {
            try
            {
                var pairCollection = BraveNo.Utilities.AppDomainUtils.ApplicationData.DeserializeXmlFromPath(typeof(ElementPairCollection), filePath) as ElementPairCollection;
                if(pairCollection != null)
                {
                    return pairCollection.ElementPairs;
                }

                return BraveNo.Utilities.AppDomainUtils.ApplicationData.DeserializeXmlFromPath(typeof(List<ElementPair>), filePath) as List<ElementPair>;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Reads with throwOnFailure set and returns without saving if the read throws. Otherwise
        /// SavePairs would delete every stored chunk and keep only the new pairs merged into a null
        /// list. A read that finds nothing returns null, and the merge starts from that.
        /// </summary>
        public static void SaveElementPairsWithUpdateExisting(Document doc, List<ElementPair> elementPairs)
        {
            List<ElementPair> existingPairs;
            try
            {
                existingPairs = ReadElementPairCollectionForDocument(doc, true);
            }
            catch
            {
                return;
            }
            ModelDataAnalyzerOld.UpdateElementPairEntries(elementPairs, ref existingPairs);
            if (CollectionUtils.IsNullOrEmptyIList(existingPairs))
            {
                existingPairs = new List<ElementPair>();
            }
            SavePairs(doc, existingPairs);
        }

        /// <summary>
        /// Needs an open Revit transaction. Deletes every DataStorage element of the schema first,
        /// ignoring errors there, then writes fresh ones, so the stored data becomes exactly this
        /// list. A null or empty list still writes one entity holding an empty collection.
        /// </summary>
        public static void SavePairs(Document doc, List<ElementPair> existingPairs)
        {
            try
            {
                var schema = GetOrCreateSchema();
                if (schema != null)
                {
                    DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema);
                }
            }
            catch { }

            if (CollectionUtils.IsNullOrEmptyIList(existingPairs))
            {
                var elementPairCollectionF = new ElementPairCollection(existingPairs);
                elementPairCollectionF.WriteElementPairCollectionForDocument(doc);
                return;
            }
            var pairs = new List<ElementPair>();
            for (var i = 0; i < existingPairs.Count; i++)
            {
                pairs.Add(existingPairs[i]);
                // A chunk is written at index 0, at each multiple of 100, and at the last index.
                // For 250 pairs: index 0 writes 1 pair, index 100 writes pairs 1 to 100, index 200
                // writes pairs 101 to 200, and index 249 writes the remaining 49, giving four
                // DataStorage elements.
                if (i == existingPairs.Count - 1 || i % 100 == 0)
                {
                    var elementPairCollection = new ElementPairCollection(pairs);
                    elementPairCollection.WriteElementPairCollectionForDocument(doc);
                    pairs = new List<ElementPair>();
                }
            }
        }

        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            return ReadElementPairCollectionForDocument(doc, false);
        }

        /// <summary>
        /// Joins the pairs from every valid entity in the order DataStorageUtils.GetSchemaEntities
        /// returns them; entities with empty collections add nothing. Returns null rather than an
        /// empty list when no pairs are found. With throwOnFailure false, any exception also gives
        /// null, so a failure looks the same as no data. With it true, the exception is rethrown.
        /// </summary>
        private static List<ElementPair> ReadElementPairCollectionForDocument(Document doc, bool throwOnFailure)
        {
            try
            {
                var entites = BraveNo.ElementUtils.PersistanceUtils.DataStorageUtils.GetSchemaEntities(doc, GetOrCreateSchema());

                if (!CollectionUtils.IsNullOrEmptyIList(entites))
                {
                    var existingPairs = new List<BraveNo.Revit.CutOpeningPro.Models.Pair.ElementPair>();
                    foreach (var entity in entites)
                    {
                        if (entity != null && entity.IsValid())
                        {
                            var elementPairCollection = BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(entity.Get<string>(FieldName).ToString(), typeof(ElementPairCollection)) as ElementPairCollection;
                            if (elementPairCollection != null && !BraveNo.Utilities.CollectionUtils.IsNullOrEmptyIList(elementPairCollection.ElementPairs))
                            {
                                existingPairs.AddRange(elementPairCollection.ElementPairs);
                            }
                        }
                    }
                    if(!CollectionUtils.IsNullOrEmptyIList(existingPairs))
                    {
                        return existingPairs;
                    }
                }
            }
            catch
            {
                if (throwOnFailure)
                {
                    throw;
                }
            }
            return null;
        }

        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName, Schema_Documentation);
        }

        /// <summary>
        /// Always creates a new DataStorage element. Old chunks must therefore be deleted first, as
        /// SavePairs does, or they are read back alongside the new ones.
        /// </summary>
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            var dataStorage = DataStorage.Create(doc);
            var entity = new Entity(GetOrCreateSchema());
            entity.Set(FieldName, Serializer.SerializeXml(this));
            dataStorage.SetEntity(entity);
        }

        /// <summary>
        /// Removes every DataStorage element of the schema and swallows any exception, including
        /// one raised while getting the schema.
        /// </summary>
        public static void DeleteElementPairsData(Document doc)
        {
            try
            {
                var schema = GetOrCreateSchema();
                if (schema != null)
                {
                    DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema);
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the stored pairs and drops each one for which docH.GetOpening returns null. The
        /// result is null when nothing is stored.
        /// </summary>
        public static List<ElementPair> ExtractExistingPairsFromDocument(CutDocumentManager docH)
        {
            var existingPairs = ReadElementPairCollectionForDocument(docH.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(existingPairs))
            {
                existingPairs.RemoveAll(x => docH.GetOpening(x) == null);
            }
            return existingPairs;
        }

    }
}
