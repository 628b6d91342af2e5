/*
 * Keeps the cut offsets in step between a pair and its opening element once a change has been
 * detected. In undo mode the pair's offsets are written back to the element through SetOffsets.
 * Otherwise the element's cut, top, bottom and depth offsets are read into the pair, and the pair
 * is switched to offset-based sizing. The result is Updated whenever changes exist.
 */
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningOffsetsUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
	{
		private CutDocumentManager _docH;
		private bool _undo;
		/// <summary>
		/// Only a non-empty change list from this provider lets Provide run.
		/// </summary>
		private IChangesProvider _changeProvider;
		public OpeningOffsetsUpdater(CutDocumentManager docH, bool undo,
				IChangesProvider changeProvider)
		{
			_docH = docH;
			_undo = undo;
			_changeProvider = changeProvider;

        }
        public IOpeningUpdateResult Provide(ElementPair item)
		{
			IOpeningUpdateResult result = null;
			if (_changeProvider.Provide(item).IsNullOrEmptyIList())
			{
				return result;
			}

			if (_undo)
			{
				// A DefinedSize pair has its cut offsets reset to zero and is switched to ByOffset
				// for the SetOffsets call only. The element then receives zero offsets, and the
				// pair keeps its defined size.
				if (item.OpeningDimensionsType == OpeningSizeType.DefinedSize)
				{
					item.CutOffset = 0;
					item.AdditionalTopCutOffset = 0;
					item.AdditionalBottomCutOffset = 0;
					item.OpeningDimensionsType = OpeningSizeType.ByOffset;
					item.SetOffsets();
					// Restoring DefinedSize after SetOffsets keeps the pair's sizing mode
					// unchanged by an undo.
					item.OpeningDimensionsType = OpeningSizeType.DefinedSize;
				}
				else
				{
					// A ByOffset pair writes its current offsets back to the element unchanged.
					item.SetOffsets();
				}
			}
			else
			{
				// Reading the offsets from the element makes them the source of the size, so the
				// pair becomes offset-sized even if it was DefinedSize before.
				item.OpeningDimensionsType = OpeningSizeType.ByOffset;
				item.CutOffset = item.oElement.GetMultiLanguageParameterValueAsDoubleNotNullable(
					GlobalParametersOpenings.ParameterName_CutOffset);
				item.AdditionalTopCutOffset = item.oElement.GetMultiLanguageParameterValueAsDoubleNotNullable(
					GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
				item.AdditionalBottomCutOffset = item.oElement.GetMultiLanguageParameterValueAsDoubleNotNullable(
					GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
				// DepthOffset is read here but is not reset in the undo branch above.
				item.DepthOffset = item.oElement.GetMultiLanguageParameterValueAsDoubleNotNullable(
					GlobalParametersOpenings.ParameterName_DepthOffset);
			}

			result = new OpeningUpdateResult()
			{
				Pair = item,
				UpdateResult = ElementChangeTypeResult.Updated
			};
			return result;
		}
	}
}
