/*
 * Persists the list of structural element pairs in the Revit document as XML strings stored in
 * DataStorage elements under one extensible-storage schema. Saving reads every stored chunk,
 * merges the incoming pairs by GUID, deletes all storage for the schema and rewrites the merged
 * list in chunks, so it needs an open transaction. Reading concatenates the deserialized chunks,
 * and extraction drops pairs whose window or door the document manager can no longer find.
 */
using BraveNo.ElementUtils.PersistanceUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions;
using BraveNo.ElementUtils.ExtensibleStorageUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.CutOpeningPro.Models.Collections
{
	public class StructuralElementPairCollection
	{
		private List<ElementPair> _elementPairs;
		/// <summary>
		/// The getter creates an empty list on demand, so callers and the XML serializer never see
		/// null, even after null is assigned.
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
		#region Document schema
		[XmlIgnore]
		public static string Schema_Name = "CutOpeningStructuralOpeningsDataSchema";
		[XmlIgnore]
		public static string FieldName = "CutOpeningStructuralOpeningsDataField";
		[XmlIgnore]
		public static string Schema_Documentation = "Schema for structural Openings and accosiated Element Support";
		[XmlIgnore]
		public static string Schema_GUID = "757CC49F-1D88-42C9-B2FE-C5C208EF94E1";
		#endregion
        #region Constructor

        public StructuralElementPairCollection()
        {

        }
		public StructuralElementPairCollection(List<ElementPair> elementPairs)
		{
			ElementPairs = elementPairs;
		}
		#endregion
		#region Save
		public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
		{
			List<ElementPair> existingPairs = ReadElementPairCollectionForDocument(doc);
			// existingPairs is null when nothing is stored or reading failed. The merge may then
			// make it the incoming list itself.
			UpdateElementPairEntries(elementPairs, ref existingPairs);
			if (CollectionUtils.IsNullOrEmptyIList(existingPairs) == true)
			{
				existingPairs = new List<ElementPair>();
			}
			try
			{
				#region delete data rows and create new~~
				Schema dbSchema = GetOrCreateSchema();
				if (dbSchema != null)
				{
					// All previous chunks are removed before writing, so the document ends up
					// holding only the merged set. A failure here is swallowed and the write still
					// runs.
					DataStorageUtils.DeleteDataStorageElementsForSchema(doc, dbSchema);
				}
				#endregion
			}
            catch 
            {
				
			}
			#region Save
			// An empty merged list still writes one storage element holding an empty collection.
			if (CollectionUtils.IsNullOrEmptyIList(existingPairs) == true)
			{
				var elementPairsCollection = new StructuralElementPairCollection(existingPairs);
				elementPairsCollection.WriteElementPairCollectionForDocument(doc);
			}
			else
			{
				var elementPairsTmp = new List<ElementPair>();
				for (int i = 0; i < existingPairs.Count; i++)
				{
					elementPairsTmp.Add(existingPairs[i]);
					// The first pair is flushed alone at i = 0. After that, every hundredth index
					// and the last index flush the pairs gathered since the previous flush, so 250
					// pairs give chunks of 1, 100, 100 and 49.
					if (i == existingPairs.Count - 1 || i % 100 == 0)
					{
						var elementPairsCollection = new StructuralElementPairCollection(elementPairsTmp);
						elementPairsCollection.WriteElementPairCollectionForDocument(doc);
						elementPairsTmp = new List<ElementPair>();
					}
				}
			}
			#endregion
		}
		/// <summary>
		/// Merges in place, matching on PairGuid without regard to case. A pair marked Delete
		/// removes every matching entry; any other pair replaces the first match or is appended. If
		/// existingPairs is null, the incoming list is taken as it is, Delete-marked pairs
		/// included. A null or empty input changes nothing.
		/// </summary>
		public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
		{
			if (CollectionUtils.IsNullOrEmpty<ElementPair>(elementPairs) == false)
			{
				if (existingPairs == null)
				{
					existingPairs = elementPairs;
				}
				else
				{
					foreach (var pair in elementPairs)
					{
						if (pair.PairStateType == ElementChangeType.Delete)
						{
							existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
						}
						else
						{
							int existingPairIndex = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
							if (existingPairIndex > -1)
							{
								existingPairs[existingPairIndex] = pair;
							}
							else
							{
								existingPairs.Add(pair);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Keeps pairs marked Delete, plus pairs whose element is still set and has a valid id.
		/// Null pairs and pairs whose check throws are dropped.
		/// </summary>
		public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck)
		{
			var result = new List<ElementPair>();
			if (CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck) == false)
			{
				foreach (var elementPair in elementPairsForCheck)
				{
					try
					{
						if (elementPair != null)
						{
							if (elementPair.PairStateType == ElementChangeType.Delete ||
							(elementPair.oElement != null && elementPair.oElement.Id != ElementId.InvalidElementId))
							{
								result.Add(elementPair);
							}
						}
					}
                    catch 
                    {
						
					}
				}
			}
			return result;
		}
		#endregion
		#region Read
		/// <summary>
		/// Each storage entity holds one chunk, and the chunks are deserialized and concatenated in
		/// the order the entities come back. Returns null, not an empty list, when nothing is
		/// stored, every chunk is empty, or any step throws.
		/// </summary>
		public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
		{
			try
			{
				var settingsEntities = DataStorageUtils.GetSchemaEntities(doc, GetOrCreateSchema());
				if (CollectionUtils.IsNullOrEmptyIList(settingsEntities) == false)
				{
					var elementPairsTmp = new List<ElementPair>();
					foreach (Entity settingsEntity in settingsEntities)
					{
						if (settingsEntity != null)
						{
							if (settingsEntity.IsValid())
							{
								var elementPairsCollection = BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(settingsEntity.Get<string>(FieldName).ToString(), typeof(StructuralElementPairCollection), true) as StructuralElementPairCollection;
								if (elementPairsCollection != null && CollectionUtils.IsNullOrEmptyIList(elementPairsCollection.ElementPairs) == false)
								{
									elementPairsTmp.AddRange(elementPairsCollection.ElementPairs);
								}
							}
						}
					}
					if (CollectionUtils.IsNullOrEmptyIList(elementPairsTmp) == false)
					{
						return elementPairsTmp;
					}
				}
			}
            catch 
            {
				
			}
			return null;
		}
		/// <summary>
		/// Reads only the single entity that GetSchemaEntity returns rather than every chunk. It
		/// can return an empty list, and returns null when no valid entity exists or an error
		/// occurs.
		/// </summary>
		public static List<ElementPair> ReadElementPairCollectionForDocument1(Document doc)
		{
			try
			{
				Entity settingsEntity = GetSchemaEntity(doc);
				if (settingsEntity == null || settingsEntity.IsValid() == false)
				{
					return null;
				}
				var elementPairsCollection = BraveNo.Utilities.SerializationUtils.Serializer.DeserializeXml(settingsEntity.Get<string>(FieldName).ToString(), typeof(StructuralElementPairCollection), true) as StructuralElementPairCollection;
				if (elementPairsCollection != null)
				{
					return elementPairsCollection.ElementPairs;
				}
			}
			catch { }
			return null;
		}
		#endregion
		#region Shemas~~
		public static Schema GetOrCreateSchema()
        {
            // The schema is identified by Schema_GUID and holds one string field, FieldName.
            // Changing either would stop this code from finding data that was saved before.
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName, Schema_Documentation);
        }
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            // Creates a new DataStorage element on every call instead of updating an existing one,
            // which is why SaveElementPairs deletes the old storage first. Creating an element
            // requires an open transaction.
            DataStorage settingsStorage = DataStorage.Create(doc);
            Entity entity = new Entity(GetOrCreateSchema());
            entity.Set<string>(FieldName, BraveNo.Utilities.SerializationUtils.Serializer.SerializeXml(this));
            settingsStorage.SetEntity(entity);
        }
        private DataStorage GetSettingsDataStorage(Document doc)
        {
            FilteredElementCollector m_collector = new FilteredElementCollector(doc).OfClass(typeof(DataStorage));
            foreach (Element elem in m_collector)
            {
                DataStorage storage = elem as DataStorage;
                Entity entity = elem.GetEntity(GetOrCreateSchema());
                // Returns the first DataStorage whose valid entity carries the schema's GUID, or
                // null if there is none.
                if (entity != null && (entity == null || entity.IsValid()))
                {
                    if (new System.Guid(entity.SchemaGUID.ToString().ToUpper()) == new System.Guid(Schema_GUID.ToUpper()))
                    {
                        return storage;
                    }
                }
            }
            return null;
        }
        public static Entity GetSchemaEntity(Document doc)
        {
            Schema dbSchema = GetOrCreateSchema();
            if (dbSchema != null)
            {
                return DataStorageUtils.GetSchemaEntity(doc, dbSchema);
            }
			return null;
		}
		/// <summary>
		/// Removes every storage element for the schema. Errors are swallowed, so callers get no
		/// signal that the delete failed.
		/// </summary>
		public static void DeleteElementPairsData(Document doc)
		{
			try
			{
				#region delete data rows
				Schema dbSchema = GetOrCreateSchema();
				if (dbSchema != null)
				{
					DataStorageUtils.DeleteDataStorageElementsForSchema(doc, dbSchema);
				}
				#endregion
			}
			catch { }
		}
		#endregion
		#region Entities
		/// <summary>
		/// Returns null when nothing is stored. Otherwise, pairs for which the window or door
		/// lookup through docH returns null are removed before the list is returned.
		/// </summary>
		public static List<ElementPair> ExtractExistingStructuralPairsFromDocument(CutDocumentManager docH)
		{
			var result = ReadElementPairCollectionForDocument(docH.CurrentProjectDocument);
			if (CollectionUtils.IsNullOrEmpty<ElementPair>(result) == false)
			{
				#region Check Element exists~~
				result.RemoveAll(x => docH.GetWindowDoor(x) == null);
				#endregion
			}
			return result;
		}
		#endregion
	}
}
