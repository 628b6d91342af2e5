/*
 * Keeps the pair's stored opening dimensions and the opening element in step once a change has
 * been detected. In undo mode the pair's inserted dimensions are pushed back onto the element.
 * Otherwise the element's size parameters are read into the pair: b and h for a rectangle, and D
 * for both values of a round opening. A zero reading returns null and leaves the pair untouched.
 */
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningDimensionsUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
	{
		/// <summary>
		/// Stored but not read by Provide.
		/// </summary>
		private CutDocumentManager _docH;
		private bool _undo;
		private IChangesProvider _changeProvider;
		public OpeningDimensionsUpdater(CutDocumentManager docH, bool undo,
				IChangesProvider changeProvider)
		{
			_docH = docH;
			_undo = undo;
			_changeProvider = changeProvider;
        }
        public IOpeningUpdateResult Provide(ElementPair item)
		{
			IOpeningUpdateResult result = null;
			// No detected change means no update and a null result.
			if (_changeProvider.Provide(item).IsNullOrEmptyIList())
			{
				return result;
			}

			// Undo goes from pair to element: SetInsertedDimmensions reapplies the stored sizes,
			// and the result is always Updated.
			if (_undo)
			{
				item.SetInsertedDimmensions();
				result = new OpeningUpdateResult()
				{
					Pair = item,
					UpdateResult = ElementChangeTypeResult.Updated
				};
				return result;
			}

			double l = 0;
			double h = 0;

			// A shape other than Rectangle or Round leaves both values at zero, so the check below
			// returns null.
			if (item.CurrentElementForm == OpeningShape.Rectangle)
			{
				l = item.oElement.GetParameter(GlobalParametersOpenings.b_ParameterName)
					.GetParameterValueAsDoubleNotNullable();
				h = item.oElement.GetParameter(GlobalParametersOpenings.h_ParameterName)
					.GetParameterValueAsDoubleNotNullable();

            }
            else if (item.CurrentElementForm == OpeningShape.Round)
			{
				h = item.oElement.GetParameter(GlobalParametersOpenings.D_ParameterName)
					.GetParameterValueAsDoubleNotNullable();
				// A round opening has one size, so width and height both take the diameter.
				l = h;
			}

			// A zero width or height is treated as an unreadable size, and nothing on the pair is
			// overwritten.
			if (l.IsDoublesEqual(0) ||
				h.IsDoublesEqual(0))
			{
				return result;
			}

			// The diameter and height constants both take h. For a rectangle with b = 0.4 and h =
			// 0.2, this gives Width 0.4, Height 0.2, Diameter 0.2, Dim1 0.2 and Dim2 0.4.
			item.OpeningDiameterConst = h;
			item.OpeningHeightConst = h;
			item.OpeningWidthConst = l;
			item.InsertedDimentions.Dim1 = h;
			item.InsertedDimentions.Dim2 = l;
			// DimOD is set only for round openings; a rectangle keeps its previous DimOD.
			if (item.CurrentElementForm == OpeningShape.Round)
			{
				item.InsertedDimentions.DimOD = h;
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
