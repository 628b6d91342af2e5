/*
 * Resizes an opening after the MEP element that cuts it has changed. A fresh pair is built from
 * the cutting and host elements, its info is filled, and the item's SizeBy setting is kept. The
 * existing opening is then deleted inside a subtransaction and the document regenerated before new
 * insertion data is calculated. When the insertion is valid, the dimensions-and-shape provider
 * sizes the opening element. Its inserted dimensions, dimension info and insulation thickness are
 * copied back onto the original pair. Undo mode and excluded pairs return null.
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
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningMepCurveDimensionsUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
	{
		private CutDocumentManager _docH;
		private bool _undo;
		private IChangesProvider _changeProvider;
		/// <summary>
		/// Fills category-dependent info (dimensions, exclusion state, insulation) on the freshly
		/// built pair.
		/// </summary>
		private Common.ValueProviders.Interfaces.IValueProvider<ElementPair, ElementPair> _pairInfoFiller;
		private Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;
		private Common.ValueProviders.Interfaces.IValueProvider<OpeningCreationData, DimensionsAndShape> _dimAndShapeProvider;
		public OpeningMepCurveDimensionsUpdater(CutDocumentManager docH, bool undo,
				IChangesProvider changeProvider)
		{
			_docH = docH;
			_undo = undo;
			_changeProvider = changeProvider;
            _pairInfoFiller = new PairInfoFillerProvider(docH);

            var intersectionProvider = new IntersectionResultProvider(_docH);
            _insertionDataProvider = new OpeningInsertionDataProviderFactory(
					false, intersectionProvider)
				.Construct(_docH);
            _dimAndShapeProvider = new DimAndShapeProviderFactory().Construct(docH);

        }
        public IOpeningUpdateResult Provide(ElementPair item)
		{
			IOpeningUpdateResult result = null;
			// This updater does nothing in undo mode and returns null even when changes exist.
			if (_changeProvider.Provide(item).IsNullOrEmptyIList() ||
				_undo)
			{
				return result;
			}

			// A new pair is built from the same elements and their document info, so the item's
			// stored data is not touched until a valid result is found.
			var toCalculate = new ElementPair(
				item.CuttingElement.oElement, item.CuttingElement.DocInfo,
				item.HostElement.oElement, item.HostElement.DocInfo);
			// The cutting element's category is set before filling, because the filler works on
			// the new pair.
			toCalculate.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(toCalculate);

			toCalculate = _pairInfoFiller.Provide(toCalculate);
			if (toCalculate.Dimentions != null &&
				item.Dimentions != null)
			{
				// The filler's SizeBy is overwritten with the item's, so a resize follows the size
				// mode already chosen for this opening.
				toCalculate.Dimentions.SizeBy = item.Dimentions.SizeBy;
			}

			var exculdeCatOk = toCalculate.ExcludeCategory == ExcludeCategory.None;
			var exludeReasonOk = toCalculate.ExcludeReason == ExcludeReason.NotExcluded;
			// Recalculation goes ahead only when neither the category nor the reason excludes the
			// pair.
			if (exculdeCatOk && exludeReasonOk)
			{
				// The old opening is deleted and the document regenerated before insertion data is
				// calculated, so the calculation runs on the model without that opening. The
				// subtransaction is closed right after the calculation.
				_docH.StartSubTransaction(null);
                DocumentUtils.DeleteElement(_docH.Doc, item.oElement);
				_docH.RegenerateDocument();

                var insertionData = _insertionDataProvider.Provide(toCalculate);
				_docH.CommitSubTransaction(true);
                // A resize needs a NotExcluded status and an intersection point; otherwise the
                // result stays null.
                if (insertionData != null &&
					insertionData.InsertionStatus == ExcludeReason.NotExcluded &&
					insertionData.IntersectionPoint != null)
                {
					var alteredBorders = _dimAndShapeProvider.Provide(
						new OpeningCreationData()
						{
							InsertionData = insertionData,
							Pair = toCalculate
						});
					if (alteredBorders != null)
					{
						// The filled pair may lack inserted dimensions, so an empty DimensionsInfo
						// is created before it is written.
						if (toCalculate.InsertedDimentions == null)
						{
							toCalculate.InsertedDimentions = new DimensionsInfo();
						}
						// For a round shape the larger of H and W becomes both Dim1 and the outer
						// diameter, and the smaller becomes Dim2. For example, H = 0.25 and W =
						// 0.2 give Dim1 0.25, Dim2 0.2 and DimOD 0.25.
						if (alteredBorders.Shape == OpeningShape.Round)
						{
							var dimentions = new List<double>() { alteredBorders.H, alteredBorders.W };
							toCalculate.InsertedDimentions.Dim1 = dimentions.Max(x => x);
							toCalculate.InsertedDimentions.Dim2 = dimentions.Min(x => x);
							toCalculate.InsertedDimentions.DimOD = dimentions.Max(x => x);
						}
						else
						{
							// A rectangle keeps the orientation: Dim1 is the height and Dim2 the
							// width.
							toCalculate.InsertedDimentions.Dim1 = alteredBorders.H;
							toCalculate.InsertedDimentions.Dim2 = alteredBorders.W;
                        }

						// The new sizes are written onto the existing opening element. The
						// recalculated values then replace the item's, so the pair matches the
						// element.
						alteredBorders?.SetDimensions(item.oElement);
						item.InsertedDimentions = toCalculate.InsertedDimentions;
						item.Dimentions = toCalculate.Dimentions;
						item.CuttingElement.InsulationThickness = toCalculate.CuttingElement.InsulationThickness;
						result = new OpeningUpdateResult()
						{
							Pair = item,
							UpdateResult = ElementChangeTypeResult.Updated
						};
					}
				}
				
			}

			// Null when the pair is excluded, when the insertion data is unusable, or when no
			// dimensions come back.
			return result;
		}
	}
}
