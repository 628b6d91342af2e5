/*
 * Stores a MappingInfo in the Revit document as one XML string inside an Extensible Storage entity
 * on a DataStorage element. Reading fetches the schema's entity and deserializes the string.
 * Writing reuses the DataStorage that already carries this schema's entity, or creates one, then
 * serializes the whole mapping into the single string field. All static methods build the schema
 * from the same static name, GUID, field and documentation values.
 */
using System;

using System.Xml.Serialization;
 
using BraveNo.Utilities;
using BraveNo.ElementUtils.PersistanceUtils;
using BraveNo.ElementUtils.ExtensibleStorageUtils;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;



namespace BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping
{
    public class MappingPersistance
    {
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningDampersMappingDataSchema";

        [XmlIgnore]
        public static string FieldName = "CutOpeningDampersMappingDataField";

        [XmlIgnore]
        public static string Schema_Documentation = "Schema for fire dampers mapping with host element types";

        /// <summary>
        /// The schema is identified by this GUID, so data written under one GUID cannot be found
        /// under another.
        /// </summary>
        [XmlIgnore]
        public static string Schema_GUID = "2DDA1726-52F5-4CA5-A34C-9BA9D5CC30C4";

        private MappingInfo _dampersMappingInfo;

        /// <summary>
        /// Lazily creates an empty MappingInfo so the property never returns null.
        /// </summary>
        public MappingInfo DampersMappingInfo {
            get
            {
                if (_dampersMappingInfo == null)
                {
                    _dampersMappingInfo = new MappingInfo();
                }
                return _dampersMappingInfo;
            }
            set {  _dampersMappingInfo = value; }
        }

        public MappingPersistance() { }

        public MappingPersistance(MappingInfo dampersMapingInfo) : base()
        {
            DampersMappingInfo = dampersMapingInfo;
        }


        /// <summary>
        /// Returns null, not an empty mapping, when no valid entity exists or reading or
        /// deserializing throws.
        /// </summary>
        public static MappingInfo ReadDampertMappingInfoForDocument(Document doc)
        {
            try
            {
                Entity dataEntity = GetSchemaEntity(doc);
                if ((dataEntity != null) && dataEntity.IsValid())
                {
                    return BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(dataEntity.Get<string>(FieldName).ToString(),
                        typeof(MappingInfo), true) as MappingInfo;
                }
            }
            catch (Exception) { }
            return null;
        }



        /// <summary>
        /// Every read, write and delete here goes through this method, so they all agree on one
        /// schema and field name.
        /// </summary>
        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName, Schema_Documentation);
        }


        /// <summary>
        /// DataStorage.Create and SetEntity modify the document, so this must run inside an open
        /// Revit transaction. Reusing the found DataStorage makes a second write replace the entity
        /// instead of adding another storage.
        /// </summary>
        public static void WriteElementPairCollectionForDocument(Document doc, MappingInfo dampersMapingInfo)
        {
            DataStorage oDataStorage = GetSettingsDataStorage(doc);
            if (oDataStorage == null) oDataStorage = DataStorage.Create(doc);

            Entity pageSettingsEntity = new Entity(GetOrCreateSchema());

            pageSettingsEntity.Set<string>(FieldName, BraveNo.Utilities.SerializationUtils.Serializer.SerializeXml(dampersMapingInfo));

            oDataStorage.SetEntity(pageSettingsEntity);
        }


        private static DataStorage GetSettingsDataStorage(Document doc)
        {
            FilteredElementCollector oElementsCollector = new FilteredElementCollector(doc).OfClass(typeof(DataStorage));
            foreach (DataStorage oDataStorage in oElementsCollector)
            {
                // In the Revit API, GetEntity gives an invalid entity rather than null when a
                // storage has none for this schema, so IsValid decides the match.
                Entity appEntity = oDataStorage.GetEntity(GetOrCreateSchema());
                if (appEntity != null)
                {
                    // The GUID comparison ignores case on both sides.
                    if ((appEntity == null) || (appEntity.IsValid() && (appEntity.SchemaGUID.ToString().ToLower() == Schema_GUID.ToString().ToLower())))
                    {
                        return oDataStorage;
                    }
                }
            }
            // Null tells the writer to create a new DataStorage.
            return null;
        }

        public static Entity GetSchemaEntity(Document doc)
        {
            Schema schema = GetOrCreateSchema();
            if (schema != null)
                return DataStorageUtils.GetSchemaEntity(doc, schema);

            return null;
        }

        public static void DeleteSchema(Document doc)
        {
            var schema = MappingPersistance.GetOrCreateSchema();
            if (schema != null)
            {
                DataStorageUtils.DeleteSchemaEntity(doc, schema);
            }
        }


    }
}
