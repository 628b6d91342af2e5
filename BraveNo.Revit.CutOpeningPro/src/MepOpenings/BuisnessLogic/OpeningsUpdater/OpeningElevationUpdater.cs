/*
 * Recomputes the pair's elevation, through the pair itself and the UI application, whenever at
 * least one of several change providers reports a change. Any such change returns an Updated
 * result.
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
    public class OpeningElevationUpdater : Common.ValueProviders.Interfaces.IValueProvider<ElementPair, IOpeningUpdateResult>
	{
		private CutDocumentManager _docH;
		private bool _undo;
		private List<IChangesProvider> _changeProviders;
		public OpeningElevationUpdater(CutDocumentManager docH, bool undo,
				List<IChangesProvider> changeProviders)
		{
			_docH = docH;
			_undo = undo;
			_changeProviders = changeProviders;
        }
        public IOpeningUpdateResult Provide(ElementPair item)
        {
			IOpeningUpdateResult result = null;
			// The pair goes on when any provider returns a non-empty list of changes. An empty
			// provider list therefore always returns null.
			if (!_changeProviders.Any(x => !x.Provide(item).IsNullOrEmptyIList()))
			{
				return result;
			}

            // The elevation is calculated on the pair itself; the result only reports that the
            // pair was updated.
            item.CalculateElevation(_docH.UiApp);

            result = new OpeningUpdateResult()
            {
                Pair = item,
                UpdateResult = ElementChangeTypeResult.Updated
            };
            return result;
        }
	}
}
