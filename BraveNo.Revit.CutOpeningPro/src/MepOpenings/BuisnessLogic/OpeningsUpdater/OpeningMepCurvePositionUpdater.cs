/*
 * Relocates an opening after its cutting MEP element has moved, as detected by any of several
 * change providers. The pair is recalculated, and if it is not excluded, the opening is deleted
 * inside a subtransaction and new insertion data is calculated. With valid data, a temporary
 * opening is created so its location point and shape can be read. The original element is then
 * moved to that point and resized, and the pair's dimensions, depth and opening info are
 * refreshed. If creation fails, or no intersection is found on the location line, the pair is
 * marked for deletion instead.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Geometry;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningMepCurvePositionUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
    {
        private CutDocumentManager _docH;
		private bool _undo;
		private List<IChangesProvider> _changeProviders;
		/// <summary>
		/// Rebuilds the pair's data from the current model before insertion is recalculated.
		/// </summary>
		private Common.ValueProviders.Interfaces.IValueProvider<ElementPair, ElementPair> _elementPairRecalculationProvider;
		private Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;
		/// <summary>
		/// Creates an opening instance from the insertion data and reports the instance together
		/// with its dimensions and shape.
		/// </summary>
		private Common.ValueProviders.Interfaces.IValueProvider<OpeningCreationData, OpeningCreationResult> _openingCreator;
		public OpeningMepCurvePositionUpdater(CutDocumentManager docH, bool undo,
				List<IChangesProvider> changeProviders)
		{
			_docH = docH;
			_undo = undo;
			_changeProviders = changeProviders;
			_elementPairRecalculationProvider = new RecalculatedPairProvider(docH,
				new PairInfoFillerProvider(docH));

			var intersectionProvider = new IntersectionResultProvider(_docH);
			_insertionDataProvider = new OpeningInsertionDataProviderFactory(
					false, intersectionProvider)
				.Construct(_docH);

			_openingCreator = new OpeningCreatorProviderFactory().Construct(docH);
        }
        public IOpeningUpdateResult Provide(ElementPair item)
        {
			IOpeningUpdateResult result = null;
			// Goes on only if at least one provider reports a non-empty change list; an empty
			// provider list always returns null.
			if (!_changeProviders.Any(x => !x.Provide(item).IsNullOrEmptyIList()))
			{
				return result;
			}

			var toCalculate = _elementPairRecalculationProvider.Provide(item);
			// An excluded recalculated pair skips all geometry work and returns null.
			var exculdeCatOk = toCalculate.ExcludeCategory == ExcludeCategory.None;
			var exludeReasonOk = toCalculate.ExcludeReason == ExcludeReason.NotExcluded;
			if (exculdeCatOk && exludeReasonOk)
			{
				// The opening is deleted and the model regenerated before the insertion
				// calculation, so the new position is found without it.
				_docH.StartSubTransaction(null);
				DocumentUtils.DeleteElement(_docH.Doc, item.oElement);
				_docH.RegenerateDocument();

				var insertionData = _insertionDataProvider.Provide(toCalculate);
				if (insertionData != null && insertionData.IsValid())
				{
					// A temporary instance is created only to find the new location point and
					// shape. Its point is read before the subtransaction is rolled back.
					var instanceResult = _openingCreator.Provide(new OpeningCreationData() { Pair = toCalculate, InsertionData = insertionData });
					if (instanceResult != null &&
						instanceResult.IsValid())
					{
                        var point = instanceResult.Instance.GetLocationPointPoint();
                        _docH.CommitSubTransaction(true);
                        // The original element is moved rather than replaced, so the existing
                        // opening keeps its identity and takes the new point.
                        item.oElement.GetLocationPoint().Point = point;
                        // The recalculated cutting element replaces the old one, so later updates
                        // use the moved MEP data.
                        item.CuttingElement = toCalculate.CuttingElement;
						if (instanceResult.DimAndShape != null)
						{
							// The item may not have inserted dimensions yet, so an empty holder is
							// created before it is filled.
							if (item.InsertedDimentions == null)
							{
								item.InsertedDimentions = new DimensionsInfo();
							}
							// Round openings keep the larger of H and W as Dim1 and the outer
							// diameter, and the smaller as Dim2. For example, H = 0.2 and W = 0.3
							// give Dim1 0.3, Dim2 0.2 and DimOD 0.3.
							if (instanceResult.DimAndShape.Shape == OpeningShape.Round)
							{
								var dimentions = new List<double>() { instanceResult.DimAndShape.H, instanceResult.DimAndShape.W };
								item.InsertedDimentions.Dim1 = dimentions.Max(x => x);
								item.InsertedDimentions.Dim2 = dimentions.Min(x => x);
								item.InsertedDimentions.DimOD = dimentions.Max(x => x);
							}
							else
							{
								item.InsertedDimentions.Dim1 = instanceResult.DimAndShape.H;
								item.InsertedDimentions.Dim2 = instanceResult.DimAndShape.W;
							}

							item.Depth = instanceResult.DimAndShape.Depth;

							// The new sizes are written onto the moved element after the pair's
							// values are set.
							instanceResult.DimAndShape.SetDimensions(item.oElement);
						}

                        // Runs after the point and sizes are applied, so the refreshed opening
                        // info reflects the final placement.
                        item.AssignOpeningInfoAfterInsertion(_docH);
					}
					else
					{
                        // The temporary instance could not be created, so the opening is dropped
                        // by marking the pair Delete.
                        _docH.CommitSubTransaction();
                        item.PairStateType = ElementChangeType.Delete;
                    }
				}
				else if (insertionData != null &&
					insertionData.InsertionStatus == Enums.ExcludeReason.IntersectionNotFoundForLocationLine)
				{
                    // The cutting element's location line no longer meets the host, so the pair is
                    // marked for deletion.
                    _docH.CommitSubTransaction();
                    item.PairStateType = ElementChangeType.Delete;
                }

				// Every non-excluded pair returns Updated, including pairs just marked Delete, so
				// callers must check PairStateType to tell a move from a removal.
				result = new OpeningUpdateResult()
				{
					Pair = item,
					UpdateResult = ElementChangeTypeResult.Updated
				};
			}

			return result;
		}
	}
}
