/*
 * Handles structural opening pairs in Revit extensible storage, reading and writing under the
 * schema name, GUID and field of StructuralElementPairCollection. SaveElementPairs reads the
 * stored pairs, merges new ones with UpdateElementPairEntries, and hands the result to a
 * StructuralElementPairCollection to write. The merge matches pairs by PairGuid ignoring case,
 * then removes, replaces or appends them. CheckPairsForInvalidAfterTransactionCommit narrows a
 * list to the pairs that are marked for deletion or still point at an element with a valid Id.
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
using BraveNo.Utilities;
using BraveNo.ElementUtils.PersistanceUtils;
using BraveNo.ElementUtils.ExtensibleStorageUtils;
using System.Xml.Serialization;

namespace BraveNo.Revit.CutOpeningPro.Models.Collections
{
    public class StructuralElementPairCollection1
    {
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningStructuralOpeningsDataSchema";
        [XmlIgnore]
        public static string FieldName = "CutOpeningStructuralOpeningsDataField";

        [XmlIgnore]
        public static string Schema_Documentation = "Schema for structural Openings and accosiated Element Support";

        [XmlIgnore]
        public static string Schema_GUID = "757CC49F-1D88-42C9-B2FE-C5C208EF94E1";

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

        public StructuralElementPairCollection1()
        {
        }

        public StructuralElementPairCollection1(List<ElementPair> elementPairs)
        {
            ElementPairs = elementPairs;
        }

        /// <summary>
        /// Reads with throwOnFailure set and has no catch, so any read exception propagates and
        /// nothing is written. A null or empty merge result still writes an empty collection.
        /// </summary>
        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            var existingPairs = ReadElementPairCollectionForDocument(doc, true);
            UpdateElementPairEntries(elementPairs, ref existingPairs);
            if(CollectionUtils.IsNullOrEmptyIList(existingPairs))
            {
                existingPairs = new List<ElementPair>();
            }
            var elementPairCollection = new StructuralElementPairCollection(existingPairs);
            elementPairCollection.WriteElementPairCollectionForDocument(doc);
        }

        /// <summary>
        /// Does nothing for a null or empty input. If the existing list is null, the input list
        /// itself becomes the existing list by reference, with no per-pair pass. Otherwise each
        /// pair is matched by PairGuid ignoring case: Delete removes all matches, a match is
        /// replaced in place, and anything else is appended. Example: existing A, B with input B
        /// changed, C marked Delete, and D gives A, the new B, D.
        /// </summary>
        public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
        {
            if(CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                return;
            }
            if (existingPairs == null)
            {
                existingPairs = elementPairs;
                return;
            }

            foreach (var pair in elementPairs)
            {
                if (pair.PairStateType == ElementChangeType.Delete)
                {
                    existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                    continue;
                }
                var existingPairIdx = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                if (existingPairIdx > -1)
                {
                    existingPairs[existingPairIdx] = pair;
                    continue;
                }
                existingPairs.Add(pair);
            }
        }

        /// <summary>
        /// Keeps pairs marked Delete and pairs whose oElement is not null and has an Id other than
        /// InvalidElementId. Null pairs, and pairs whose check throws, are dropped. Returns an
        /// empty list, never null, for null or empty input.
        /// </summary>
        public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck)
        {
            var elementPairsForSave = new List<BraveNo.Revit.CutOpeningPro.Models.Pair.ElementPair>();
            if(!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck))
            {
                foreach(var pair in elementPairsForCheck)
                {
                    try
                    {
                        if(pair == null)
                        {
                            continue;
                        }
                        if(pair.PairStateType == ElementChangeType.Delete || (pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId))
                        {
                            elementPairsForSave.Add(pair);
                        }
                    }
                    catch { }
                }
            }
            return elementPairsForSave;
        }

        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            return ReadElementPairCollectionForDocument(doc, false);
        }

        /// <summary>
        /// Works like the opening reader but deserializes each entity's field as
        /// StructuralElementPairCollection. Pairs from all valid entities are joined, null is
        /// returned when none are found, and exceptions are rethrown only when throwOnFailure is
        /// true.
        /// </summary>
        private static List<ElementPair> ReadElementPairCollectionForDocument(Document doc, bool throwOnFailure)
        {
            try
            {
                var entites = BraveNo.ElementUtils.PersistanceUtils.DataStorageUtils.GetSchemaEntities(doc, StructuralElementPairCollection.GetOrCreateSchema());

                if (!CollectionUtils.IsNullOrEmptyIList(entites))
                {
                    var existingPairs = new List<BraveNo.Revit.CutOpeningPro.Models.Pair.ElementPair>();
                    foreach (var entity in entites)
                    {
                        if (entity != null && entity.IsValid())
                        {
                            var elementPairCollection = BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(entity.Get<string>(StructuralElementPairCollection.FieldName).ToString(), typeof(StructuralElementPairCollection)) as StructuralElementPairCollection;
                            if (elementPairCollection != null && !BraveNo.Utilities.CollectionUtils.IsNullOrEmptyIList(elementPairCollection.ElementPairs))
                            {
                                existingPairs.AddRange(elementPairCollection.ElementPairs);
                            }
                        }
                    }
                    if (!CollectionUtils.IsNullOrEmptyIList(existingPairs))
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

        /// <summary>
        /// Reads a single entity through GetSchemaEntity instead of all entities. When several
        /// DataStorage elements carry the schema, only the one DataStorageUtils.GetSchemaEntity
        /// returns is used. Returns null when there is no valid entity, when deserialization fails,
        /// or on any exception.
        /// </summary>
        public static List<ElementPair> ReadElementPairCollectionForDocument1(Document doc)
        {
            try
            {
                var entity = GetSchemaEntity(doc);
                if (entity == null || !entity.IsValid())
                {
                    return null;
                }
                var elementPairCollection =
                    BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(entity.Get<string>(StructuralElementPairCollection.FieldName).ToString(), typeof(StructuralElementPairCollection)) as
                        StructuralElementPairCollection;
                if (elementPairCollection != null)
                {
                    return elementPairCollection.ElementPairs;
                }
            }
            catch { }
            return null;
        }

        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(StructuralElementPairCollection.Schema_Name, new Guid(StructuralElementPairCollection.Schema_GUID), StructuralElementPairCollection.FieldName, StructuralElementPairCollection.Schema_Documentation);
        }

        /// <summary>
        /// Needs an open Revit transaction. Reuses the first DataStorage that already carries a
        /// valid entity of the schema and creates one only if none exists. It then replaces that
        /// entity with this instance serialized as XML.
        /// </summary>
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            var dataStorage = GetSettingsDataStorage(doc);
            if (dataStorage == null)
            {
                dataStorage = DataStorage.Create(doc);
            }
            var entity = new Entity(StructuralElementPairCollection.GetOrCreateSchema());
            entity.Set(StructuralElementPairCollection.FieldName, Serializer.SerializeXml(this));
            dataStorage.SetEntity(entity);
        }

        /// <summary>
        /// Returns the first DataStorage in the document whose valid entity for the schema has the
        /// expected GUID, compared in lower case. Returns null when none matches.
        /// </summary>
        private DataStorage GetSettingsDataStorage(Document doc)
        {
            foreach (DataStorage ds in (new FilteredElementCollector(doc)).OfClass(typeof(DataStorage)))
            {
                var entity = ds.GetEntity(StructuralElementPairCollection.GetOrCreateSchema());
                if (entity == null)
                {
                    continue;
                }
                if (entity == null || !entity.IsValid())
                {
                    continue;
                }

                if (entity.SchemaGUID.ToString().ToLower() != StructuralElementPairCollection.Schema_GUID.ToString().ToLower())
                {
                    continue;
                }
                return ds;
            }
            return null;
        }

        public static Entity GetSchemaEntity(Document doc)
        {
            var schema = StructuralElementPairCollection.GetOrCreateSchema();
            if (schema != null)
            {
                return DataStorageUtils.GetSchemaEntity(doc, schema);
            }
            return null;
        }

        /// <summary>
        /// Deletes all DataStorage elements of the schema and swallows every exception.
        /// </summary>
        public static void DeleteElementPairsData(Document doc)
        {
            try
            {
                var schema = StructuralElementPairCollection.GetOrCreateSchema();
                if (schema != null)
                {
                    DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema);
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads through StructuralElementPairCollection and drops pairs for which
        /// docH.GetWindowDoor returns null. The result is null when nothing is stored.
        /// </summary>
        public static List<ElementPair> ExtractExistingStructuralPairsFromDocument(CutDocumentManager docH)
        {
            var existingPairs = StructuralElementPairCollection.ReadElementPairCollectionForDocument(docH.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(existingPairs))
            {
                existingPairs.RemoveAll(x => docH.GetWindowDoor(x) == null);
            }
            return existingPairs;
        }
    }
}
