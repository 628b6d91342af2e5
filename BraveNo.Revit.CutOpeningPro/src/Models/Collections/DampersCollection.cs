/*
 * Keeps the fire damper element pairs in Revit extensible storage as one XML string inside a
 * single DataStorage element. SaveElementPairs reads the stored list, merges the incoming pairs
 * into it through ModelDataAnalyzerOld.UpdateElementPairEntries, and writes the result back
 * through an instance of this class. Writing reuses the first DataStorage that already carries
 * this schema and creates one only when none exists, so repeated saves replace the stored entity
 * instead of adding elements.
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
    public class DampersCollection
    {
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningDampertsDataSchema";
        [XmlIgnore]
        public static string FieldName = "CutOpeningDampersDataField";

        [XmlIgnore]
        public static string Schema_Documentation = "Schema for Fire Dampers and accosiated Element Support";

        /// <summary>
        /// GetOrCreateSchema parses this with new Guid, and stored entities are matched against it,
        /// so it must stay a valid GUID string. Changing it leads to a different schema, and
        /// previously saved entities are no longer found.
        /// </summary>
        [XmlIgnore]
        public static string Schema_GUID = "24517C5D-5F06-42FE-A457-2FB035F7974D";

        private List<ElementPair> _elementPairs;

        /// <summary>
        /// The getter creates an empty list on first access, so it never returns null, even after
        /// the constructor or setter was given null.
        /// </summary>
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

        public DampersCollection()
        {
        }

        public DampersCollection(List<ElementPair> elementPairs)
        {
            ElementPairs = elementPairs;
        }

        /// <summary>
        /// Does nothing when the incoming list is null or empty. If reading returns null while a
        /// valid entity of the schema exists, the stored XML did not deserialize, and the method
        /// returns without writing so the stored data is not replaced by the incoming pairs alone.
        /// </summary>
        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            if(!CollectionUtils.IsNullOrEmptyIList(elementPairs))
            {
                var existingPairs = ReadElementPairCollectionForDocument(doc);
                if (existingPairs == null)
                {
                    var existingEntity = GetSchemaEntity(doc);
                    if (existingEntity != null && existingEntity.IsValid())
                    {
                        return;
                    }
                }
                // existingPairs is passed by ref and is null when nothing is stored yet, so the
                // merged result is taken from this variable after the call.
                ModelDataAnalyzerOld.UpdateElementPairEntries(elementPairs, ref existingPairs);
                if (CollectionUtils.IsNullOrEmptyIList(existingPairs))
                {
                    existingPairs = new List<ElementPair>();
                }
                var elementPairCollection = new DampersCollection(existingPairs);
                elementPairCollection.WriteElementPairCollectionForDocument(doc);
            }
           
        }

        /// <summary>
        /// Returns null when no valid entity exists, when the XML does not deserialize to a
        /// DampersCollection, or on any exception. A stored empty list comes back as an empty list,
        /// not null.
        /// </summary>
        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            try
            {
                var entity = GetSchemaEntity(doc);
                if (entity == null || !entity.IsValid())
                {
                    return null;
                }
                var elementPairCollection =
                    BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(entity.Get<string>(FieldName).ToString(), typeof(DampersCollection)) as
                        DampersCollection;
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
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName, Schema_Documentation);
        }

        /// <summary>
        /// Needs an open Revit transaction, because DataStorage.Create and SetEntity change the
        /// document. The whole instance is serialized into the single field, and SetEntity on a
        /// reused DataStorage replaces its previous entity of this schema.
        /// </summary>
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            var dataStorage = GetSettingsDataStorage(doc);
            if (dataStorage == null)
            {
                dataStorage = DataStorage.Create(doc);
            }
            var entity = new Entity(GetOrCreateSchema());
            entity.Set(FieldName, Serializer.SerializeXml(this));
            dataStorage.SetEntity(entity);
        }

        /// <summary>
        /// Scans every DataStorage element in the document and returns the first one that holds a
        /// valid entity of this schema with a GUID equal to Schema_GUID, compared in lower case.
        /// Returns null when none matches.
        /// </summary>
        private DataStorage GetSettingsDataStorage(Document doc)
        {
            foreach (DataStorage ds in (new FilteredElementCollector(doc)).OfClass(typeof(DataStorage)))
            {
                var entity = ds.GetEntity(GetOrCreateSchema());
                if (entity == null)
                {
                    continue;
                }
                if (entity == null || !entity.IsValid())
                {
                    continue;
                }

                if (entity.SchemaGUID.ToString().ToLower() != Schema_GUID.ToString().ToLower())
                {
                    continue;
                }
                return ds;
            }
            return null;
        }

        public static Entity GetSchemaEntity(Document doc)
        {
            var schema = GetOrCreateSchema();
            if (schema != null)
            {
                return DataStorageUtils.GetSchemaEntity(doc, schema);
            }
            return null;
        }

    }
}
