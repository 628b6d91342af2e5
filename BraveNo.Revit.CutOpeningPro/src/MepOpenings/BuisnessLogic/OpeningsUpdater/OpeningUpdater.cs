/*
 * Runs a chain of updaters on one pair and folds their results into one. Each updater receives the
 * pair from the previous non-null result, so in list order each updater sees the pair left by the
 * ones before it. If every non-null result is Updated, the last result is returned and its pair's
 * state is reset to None unless it was marked Delete. If some result is not Updated, the changes
 * provider is asked again and the main change definer picks the pair's new state. A null return
 * means no updater gave a result or no changes remained.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Common.ValueProviders.Interfaces;
using System.Collections.Generic;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Utilities;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningUpdater : IValueProvider<ElementPair, IOpeningUpdateResult>
    {
        CutDocumentManager _docH;

        IChangesProvider _changesProvider;
        IValueProvider<List<ElementChangeType>, ElementChangeType> _mainChangeDefiner;
        List<IValueProvider<ElementPair, IOpeningUpdateResult>> _changeUpdaters;

        public OpeningUpdater(CutDocumentManager docH, IChangesProvider changesProvider, IValueProvider<List<ElementChangeType>, ElementChangeType> mainChangeDefiner, List<IValueProvider<ElementPair, IOpeningUpdateResult>> changeUpdaters)
        {
            _docH = docH;
            _changesProvider = changesProvider;
            _mainChangeDefiner = mainChangeDefiner;
            _changeUpdaters = changeUpdaters;
        }

        public IOpeningUpdateResult Provide(ElementPair item)
        {
            // A null pair or an empty updater list gives null without running anything.
            if (item != null && !_changeUpdaters.IsNullOrEmptyIList())
            {
                List<IOpeningUpdateResult> updates = new List<IOpeningUpdateResult>();

                foreach (var updater in _changeUpdaters)
                {
                    var res = updater.Provide(item);

                    if (res != null)
                    {
                        // The next updater works on the pair this one returned.
                        item = res.Pair;

                        updates.Add(res);
                    }
                }

                if (!updates.IsNullOrEmptyIList())
                {
                    if (updates.All(x => x.UpdateResult == ElementChangeTypeResult.Updated))
                    {
                        // A pair deleted by the host updater keeps its Delete state, so it is not
                        // treated as unchanged.
                        if (updates.LastOrDefault().Pair.PairStateType != ElementChangeType.Delete)
                        {
                            updates.LastOrDefault().Pair.PairStateType = ElementChangeType.None;
                        }

                        return updates.LastOrDefault();
                    }
                }

                if (!updates.IsNullOrEmptyIList())
                {
                    // Reached only when some result is not Updated, since the all-Updated case
                    // returned above.
                    if (updates.Any(x => x.UpdateResult != ElementChangeTypeResult.Updated))
                    {
                        // Example: results Updated and FailedToChangeType lead here. The pair is
                        // re-checked and gets its state from the remaining changes instead of
                        // None. If no changes remain, the method falls through to null.
                        var changes = _changesProvider.Provide(item);

                        if (!changes.IsNullOrEmptyIList())
                        {
                            item.PairStateType = _mainChangeDefiner.Provide(changes);

                            return new OpeningUpdateResult() { Pair = item };
                        }
                    }
                }
            }

            return null;
        }
    }
}
