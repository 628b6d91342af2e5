/*
 * Refreshes MEP system data on an opening when any of the change providers reports a change. For a
 * joined opening, each sub-pair's cutting element re-reads its system data; otherwise the pair's
 * own cutting element does. The pair's system data parameters are then written and the result is
 * Updated. With no reported change the result is null.
 */
using Autodesk.Revit.DB.Mechanical;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningMepSystemUpdater : IValueProvider<ElementPair, IOpeningUpdateResult>
    {
        CutDocumentManager _docH;
        bool _undo;

        List<IChangesProvider> _changeProviders;

        public OpeningMepSystemUpdater(CutDocumentManager docH, bool undo, List<IChangesProvider> changeProviders)
        {
            _docH = docH;
            _undo = undo;

            _changeProviders = changeProviders;
        }

        public IOpeningUpdateResult Provide(ElementPair item)
        {
            IOpeningUpdateResult updateResult = null;

            // Any stops at the first provider that returns changes, so the providers after it are
            // not queried.
            if (_changeProviders.Any(x => !x.Provide(item).IsNullOrEmptyIList()))
            {
                // Joined openings take their data from their sub-pairs, so the pair's own cutting
                // element is not refreshed in that branch.
                if (item.IsJoined)
                {
                    foreach (var sub in item.SubElementPairs)
                    {
                        sub.CuttingElement.AssignMepSystemData();
                    }

                    item.AssignMepSystemDataParameters();
                }

                else
                {
                    item.CuttingElement.AssignMepSystemData();
                }

                item.AssignMepSystemDataParameters();

                updateResult = new OpeningUpdateResult()
                {
                    Pair = item,
                    UpdateResult = ElementChangeTypeResult.Updated
                };
            }

            return updateResult;
        }
    }
}
