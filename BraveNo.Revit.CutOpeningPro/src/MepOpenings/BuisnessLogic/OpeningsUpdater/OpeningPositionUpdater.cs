/*
 * Keeps the opening's location point and the pair's stored inserted point in step when any of
 * several change providers reports a change. Undo moves the element back to the stored point;
 * otherwise the element's current point is recorded on the pair. Both directions return Updated.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningPositionUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
	{
		private CutDocumentManager _docH;
		private bool _undo;
		private List<IChangesProvider> _changeProviders;
		public OpeningPositionUpdater(CutDocumentManager docH, bool undo,
				List<IChangesProvider> changeProviders)
		{
			_docH = docH;
			_undo = undo;
			_changeProviders = changeProviders;
        }
        public IOpeningUpdateResult Provide(ElementPair item)
		{
			IOpeningUpdateResult result = null;
			// Goes on only when at least one provider reports a non-empty change list.
			if (!_changeProviders.Any(x => !x.Provide(item).IsNullOrEmptyIList()))
			{
				return result;
			}

			// Undo goes from pair to model and moves the element; the forward direction goes from
			// model to pair and stores the point.
			if (_undo)
			{
				(item.oElement.Location as LocationPoint).Point = item.InsertedPoint.GetXYZ();
			}
			else
			{
				// The current point is wrapped in a new storage point, so a later undo returns the
				// element to this position.
				item.InsertedPoint = new ElementUtils.StorageClasses.XYZPoint((item.oElement.Location as LocationPoint).Point);
			}


			// Updated in both directions; nothing here checks whether the point actually changed.
			result = new OpeningUpdateResult()
			{
				Pair = item,
				UpdateResult = ElementChangeTypeResult.Updated
			};
			return result;
		}
	}
}
