/*
 * Recomputes the depth of an opening whose tracked changes are not empty and writes it into the
 * opening element's depth parameter. Joined openings take the depth from the joined insertion
 * data's boundary. Other openings run the insertion-data provider and then the
 * dimensions-and-shape provider, and use the depth that comes out. The constructor builds these
 * providers once, and every Provide call reuses them. The result is an Updated result only when
 * the parameter write succeeds; every earlier failure returns null.
 */
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningDepthUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
    {
		/// <summary>
		/// Document manager handed to each provider built in the constructor.
		/// </summary>
		private CutDocumentManager _docH;
		private bool _undo;
		private IChangesProvider _changeProvider;
		/// <summary>
		/// Gives the insertion data for a single, non-joined pair; it is built with a false flag
		/// and its own intersection provider.
		/// </summary>
		private Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;
		/// <summary>
		/// Turns insertion data plus the pair into dimensions and shape, including the depth
		/// written below.
		/// </summary>
		private Common.ValueProviders.Interfaces.IValueProvider<OpeningCreationData, DimensionsAndShape> _dimAndShapeProvider;
		/// <summary>
		/// Gives the combined insertion data for a joined opening: a boundary plus the member
		/// pairs.
		/// </summary>
		private Common.ValueProviders.Interfaces.IValueProvider<ElementPair, JoinOpeningInsertionData> _joinedOpeningUpdatedInsertionDataProvider;
		public OpeningDepthUpdater(CutDocumentManager docH, bool undo,
                IChangesProvider changeProvider)
		{
            _docH = docH;
			_undo = undo;
            _changeProvider = changeProvider;

            // The intersection provider is created here only to feed the insertion-data factory.
            var intersectionProvider = new IntersectionResultProvider(_docH);
            _insertionDataProvider = new OpeningInsertionDataProviderFactory(
					false, intersectionProvider)
				.Construct(_docH);

            _dimAndShapeProvider = new DimAndShapeProviderFactory().Construct(docH);
            _joinedOpeningUpdatedInsertionDataProvider = new JoinedOpeningUpdatedInsertionDataProvider(_docH);
		}
		public IOpeningUpdateResult Provide(ElementPair item)
		{
			IOpeningUpdateResult result = null;
			// When the change provider reports no changes (null or an empty list), nothing is
			// recalculated and null tells the caller the pair was left alone.
			if (_changeProvider.Provide(item).IsNullOrEmptyIList())
			{
				return result;
            }

			// Joined openings keep their depth on the joined boundary, so they skip the per-pair
			// insertion calculation.
			if (item.IsJoined)
			{
                var joinedInsertionData = _joinedOpeningUpdatedInsertionDataProvider.Provide(item);
                if (joinedInsertionData != null &&
					joinedInsertionData.Boundary != null)
				{
					// The parameter is found by its multi-language name. Only a double-valued
					// parameter is written, so a missing or differently typed depth parameter
					// leaves the result null.
					var depthParam = item.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
					if (depthParam != null &&
						depthParam.StorageType == StorageType.Double)
					{
						// A zero boundary depth is replaced by the deepest member pair, and the
						// boundary object itself is changed. For example, member depths 0.3 and
						// 0.5 give a boundary depth of 0.5.
						if (joinedInsertionData.Boundary.Depth.IsDoublesEqual(0))
						{
							joinedInsertionData.Boundary.Depth = joinedInsertionData.Pairs.Max(x => x.Depth);
                        }

						// The result is set only when SetParameterValue reports that the value was
						// written.
						if (depthParam.SetParameterValue(joinedInsertionData.Boundary.Depth))
						{
							result = new OpeningUpdateResult()
							{
								Pair = item,
								UpdateResult = ElementChangeTypeResult.Updated
							};
						}
					}
				}
            }
            else
			{
                // For a single opening, each step returns null on failure, and a null at any step
                // leaves the result null.
                var insertionResult = _insertionDataProvider.Provide(item);
                if (insertionResult != null)
				{
					var alteredBorders = _dimAndShapeProvider.Provide(
						new OpeningCreationData()
						{
							InsertionData = insertionResult,
							Pair = item
						});
					if (alteredBorders != null)
					{
						// Same depth-parameter lookup and type check as in the joined branch.
						var depthParam = item.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
						if (depthParam != null &&
							depthParam.StorageType == StorageType.Double)
						{
							if (depthParam.SetParameterValue(alteredBorders.Depth))
							{
								result = new OpeningUpdateResult()
								{
									Pair = item,
									UpdateResult = ElementChangeTypeResult.Updated
								};
							}
						}
					}
				}
			}

			// Null unless one of the two branches wrote the depth parameter.
			return result;
		}
    }
}
