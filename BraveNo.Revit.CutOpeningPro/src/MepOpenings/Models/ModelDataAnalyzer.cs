/*
 * Holds one document's opening pairs in two lists, InsertedPairs from pairs persisted in the
 * project and ReadPairs set by the caller, and reconciles them. ExtractExistingPairsFromDocument
 * fills InsertedPairs after pruning pairs whose opening is gone; the filter methods act only when
 * both lists are non-empty. AnalyzeReadPairsFromXML turns read pairs into ElementInfoCS rows, and
 * DefineElementChanges stamps each pair with one main change type. Structural openings go to
 * ModelDataAnalyzerOld through implicit conversions in both directions.
 */
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MainChangeProviders;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Linq;
using Ac.Gui.Forms;
using Ac.Mui;
using Ac.ProgressBar;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.Models
{
	public class ModelDataAnalyzer
	{
		private CutDocumentManager _docManager;
		public CutDocumentManager DocManager
		{
			get { return _docManager; }
			set { _docManager = value; }
        }		

		private List<ElementPair> _readPairs = new List<ElementPair>();
		public List<ElementPair> ReadPairs
		{
			get { return _readPairs; }
			set { _readPairs = value; }
		}

		private List<ElementPair> _insertedPairs = new List<ElementPair>();
		public List<ElementPair> InsertedPairs
		{
			get
			{
				// A null assigned through the setter is replaced by an empty list on the next
				// read, so callers can use the result without a null check; ReadPairs has no such
				// guard.
				if (_insertedPairs == null)
				{
					_insertedPairs = new List<ElementPair>();
				}
				return _insertedPairs;
			}
			set { _insertedPairs = value; }
		}

		private IFactory<IChangesProvider, CutDocumentManager> _changesProviderFactory;
		private IValueProvider<List<ElementChangeType>, ElementChangeType> _mainChangeDefiner;

		public WorkMode Mode;
		public string ModelessDomainName = "FE6C0A37-F059-4377-94BF-753AECBDC713";

		public ModelDataAnalyzer(CutDocumentManager docH)
		{
			DocManager = docH;
		}

		#region Extract Pairs From Document

		public void ExtractExistingPairsFromDocument()
		{
			// Pairs are read back from data saved with the current project document; if none are
			// stored, InsertedPairs is left untouched.
			List<ElementPair> exisitingPairs = ElementPairCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);
			if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
			{
				// Pairs whose opening DocManager can no longer find are dropped, and only then is
				// the pruned list saved, so an unchanged document starts no transaction. Example:
				// 5 stored pairs with 2 missing openings leave 3, and those 3 are saved.
				if (exisitingPairs.RemoveAll(x => DocManager.GetOpening(x) == null) > 0)
				{
					TaskExecutor.ExecuteTaskModalOrModless(() => { UpdateOpeningPersistance(exisitingPairs); },
                          ModelessDomainName);
				}
                // If every pair was pruned, InsertedPairs keeps its previous value instead of
                // being cleared.
                if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
                {
					InsertedPairs = exisitingPairs;
                }
			}
		}
		#endregion
		#region Update Opening Persistance
		public void UpdateOpeningPersistance(List<ElementPair> pairs)
		{
			try
			{
				// Saving needs an open transaction; an exception in any of these steps is caught
				// and the method returns normally.
				DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
				ElementPairCollection.SaveElementPairsWithUpdateExisting(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false);
			}
			catch
			{

			}
		}
		#endregion

		#region Merge Elementpair Collections
		/// <summary>
		/// Смержить ElementPair из декларации и из Ifc(AI)
		/// </summary>
		public void FilterReadPairsByAlreadyInsertedForHtmRead()
		{
			// The order of the two passes matters: first, inserted pairs that no read pair matches
			// by IsEqualOrSubOpening are dropped; then, read pairs matching a surviving inserted
			// pair are dropped. Example: inserted {A, B} and read {A', C}, where A' matches A,
			// give inserted {A} and read {C}.
			if (!CollectionUtils.IsNullOrEmpty(InsertedPairs) && !CollectionUtils.IsNullOrEmpty(ReadPairs))
			{
				InsertedPairs.RemoveAll(x => !ReadPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(i, x)));
				if (!CollectionUtils.IsNullOrEmpty(InsertedPairs))
				{
					ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(x, i)));
				}
			}
		}
		/// <summary>
		/// Смержить из xml
		/// </summary>
		public void FilterReadPairsByAlreadyInsertedForXMLRead()
		{
			if (!CollectionUtils.IsNullOrEmpty(InsertedPairs) && !CollectionUtils.IsNullOrEmpty(ReadPairs))
			{
				// Unlike the HTM variant, no inserted pair is removed. Session states are reset to
				// None first, so marks from an earlier run don't linger, and pairs without a match
				// in ReadPairs are marked NotFoundInReadFile.
				InsertedPairs.ForEach(x=> x.PairStateTypeInSession = ElementChangeType.None);
				InsertedPairs.ForEach(x =>
				{
					if(!ReadPairs.Any(i=> ElementPairUtils.IsEqualOrSubOpening(i, x)))
                    {
						x.PairStateTypeInSession = ElementChangeType.NotFoundInReadFile;
                    }
                });
				if (!CollectionUtils.IsNullOrEmpty(InsertedPairs))
				{
					// Read pairs matched by any inserted pair, marked or not, are dropped, so only
					// unmatched read pairs remain.
					ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(x, i)));

				}
			}
		}
		#endregion

		#region AnalyzeXMLInsert
		/// <summary>
		/// Returns two rows per read pair whose host element resolved, cutting row first and host
		/// row second; pairs without a resolved host are skipped. For pairs whose cutting element
		/// has no document element, exportedParameters is extended in place, skipping entries that
		/// are IsEqual to existing ones. An exception ends the loop, and the rows collected so far
		/// are returned.
		/// </summary>
		public List<ElementInfoCS> AnalyzeReadPairsFromXML(ref List<ParameterInfo> exportedParameters)
		{
			List<ElementInfoCS> collectionByDeclFile = new List<ElementInfoCS>();
			try
			{
				if (!CollectionUtils.IsNullOrEmpty(ReadPairs))
				{
					CollectElementsForElementPairs(ReadPairs);
					foreach (ElementPair pair in ReadPairs)
					{
						if (pair.HostElement != null && pair.HostElement.oElement != null)
						{
							ElementInfoCS hostInfoCS = new ElementInfoCS(pair.HostElement.oElement);
							hostInfoCS.AdditionalData = pair;
							hostInfoCS.AdditionalElement = pair.HostElement;
							ElementInfoCS cuttingInfoCS = pair.CuttingElement.oElement != null
								? new ElementInfoCS(pair.CuttingElement.oElement)
								: new ElementInfoCS();
							if (pair.CuttingElement.oElement == null)
							{
								pair.CuttingElement.AssignBidGroupingParametersForElementInfoCS(cuttingInfoCS);
								if (!CollectionUtils.IsNullOrEmpty(pair.CuttingElement.ExportParameters))
								{
									foreach (ParameterInfo exportedPI in pair.CuttingElement.ExportParameters)
									{
										if (!exportedParameters.Any(pI => pI.IsEqual(exportedPI)))
										{
											exportedParameters.Add(exportedPI);
										}
									}
								}
							}
							cuttingInfoCS.AdditionalData = pair;
							cuttingInfoCS.AdditionalElement = pair.CuttingElement;
							collectionByDeclFile.Add(cuttingInfoCS);
							collectionByDeclFile.Add(hostInfoCS);
						}
                    }
				}
			}
			catch
			{

			}
			return collectionByDeclFile;
		}

		public void CollectElementsForElementPairs(List<ElementPair> elementPairs)
		{
			try
			{
				DocManager.CollectElementsForOpeningElementPairs(elementPairs);
			}
			catch
			{

			}
		}
		#endregion

		#region DefineElementChanges
		public void DefineElementChanges(ConfigurationVM config, List<ElementPair> elementPairs)
		{
			if (!CollectionUtils.IsNullOrEmpty(elementPairs))
			{
                _changesProviderFactory = new MepOpeningChangesProviderFactory(config);
                _mainChangeDefiner = new MainChangeByPriorityProvider();
                IChangesProvider comparer = _changesProviderFactory?.Construct(DocManager);
				if (comparer != null)
				{
					// Progress is shown, and later hidden, only if it was not already open, so a
					// caller's outer progress window stays alive.
					bool pWasShown = true;
					if (!Progress.IsShown)
					{
						Progress.Show(Localization.GetString("commandMepOpeningsRevision"), true);
						pWasShown = false;
					}
					int count = elementPairs.Count;
					int i = 1;
					Progress.ProgressInit(elementPairs.Count);
					foreach (ElementPair pair in elementPairs)
					{
						Progress.SetStatus(string.Format(Localization.GetString("messageAnalyzingPairs"), i, count));
						List<ElementChangeType> pairChangeTypes = comparer.Provide(pair);
						// Several detected change types are reduced to one by
						// MainChangeByPriorityProvider; an empty result leaves the pair's
						// PairStateType as it was.
						if (!CollectionUtils.IsNullOrEmptyIList(pairChangeTypes))
						{
							pair.PairStateType = _mainChangeDefiner.Provide(pairChangeTypes);
						}
						Progress.ProgressNext();
						i++;
					}
					Progress.SetStatus(string.Empty);
					if (!pWasShown)
					{
						Progress.Hide();
					}
				}
			}
		}
		#endregion
		#region Update InsertedPairCollection

		public void UpdateInsertedElementPairs(List<ElementPair> updatedPairs)
		{
			try
			{
				// A property can't be passed by ref, so the list goes through a local and is then
				// reassigned, which keeps any replacement list that UpdateElementPairEntries
				// returns.
				List<ElementPair> existingPairs = InsertedPairs;
				ElementPairUtils.UpdateElementPairEntries(updatedPairs, ref existingPairs);
				InsertedPairs = existingPairs;
			}
			catch
			{

			}
		}
		#region Remove Elements
		public void RemoveElements(List<ElementPair> elementPairs, List<ElementPair> deletePairs)
		{
			try
			{
				if (!CollectionUtils.IsNullOrEmptyIList(elementPairs) && !CollectionUtils.IsNullOrEmptyIList(deletePairs))
				{
					foreach (ElementPair ep in deletePairs)
					{
						if (ep != null)
						{
							// List.Remove drops only the first entry equal to ep, so a pair listed
							// twice in elementPairs needs two entries in deletePairs to be removed
							// completely.
							elementPairs.Remove(ep);
						}
					}
				}
			}
			catch
			{

			}
		}
		#endregion

		#endregion

		#region Structural openings

		// Structural openings (windows and doors in structural walls) are still found and compared by
		// the older analyzer, on the same document and the same pair lists.
		public StructuralOpeningsSettings StructuralOpeningsInsertionConfig { get; set; }

		public bool ExtractStructuralPairs()
		{
			// The implicit conversion builds a separate ModelDataAnalyzerOld, so the lists it ends
			// with are copied back here; its other state is not.
			ModelDataAnalyzerOld old = this;
			bool found = old.ExtractStructuralPairs();
			ReadPairs = old.ReadPairs;
			InsertedPairs = old.InsertedPairs;
			return found;
		}

		public void DefineStructuralOpeningsElementChanges(List<ElementPair> elementPairs)
		{
			((ModelDataAnalyzerOld)this).DefineStructuralOpeningsElementChanges(elementPairs);
		}

		/// <summary>
		/// Each conversion returns a new instance that carries the document manager, both lists,
		/// Mode, ModelessDomainName and StructuralOpeningsInsertionConfig; the change-provider
		/// fields are not carried over.
		/// </summary>
		public static implicit operator ModelDataAnalyzerOld(ModelDataAnalyzer data)
		{
			return new ModelDataAnalyzerOld(data.DocManager) { ReadPairs = data.ReadPairs, InsertedPairs = data.InsertedPairs, Mode = data.Mode,
				ModelessDomainName = data.ModelessDomainName, StructuralOpeningsInsertionConfig = data.StructuralOpeningsInsertionConfig };
		}

		public static implicit operator ModelDataAnalyzer(ModelDataAnalyzerOld data)
		{
			return new ModelDataAnalyzer(data.DocManager) { ReadPairs = data.ReadPairs, InsertedPairs = data.InsertedPairs, Mode = data.Mode,
				ModelessDomainName = data.ModelessDomainName, StructuralOpeningsInsertionConfig = data.StructuralOpeningsInsertionConfig };
		}

		#endregion
	}
}
