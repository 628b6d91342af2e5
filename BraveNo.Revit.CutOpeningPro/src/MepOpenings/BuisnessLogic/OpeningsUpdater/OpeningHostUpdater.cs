/*
 * Re-reads an opening's host when the change provider reports changes for the pair. If a host
 * element is found, the pair gets a new HostElement built from it and its host shared parameter is
 * reassigned. Otherwise an existing opening element is deleted and the pair is marked Delete. Both
 * branches report Updated. With no changes the result is null, which OpeningUpdater skips.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Utilities;
using BraveNo.ElementUtils;
using BraveNo.ElementExtentions;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningHostUpdater : IValueProvider<ElementPair, IOpeningUpdateResult>
    {
        CutDocumentManager _docH;
        bool _undo;

        IChangesProvider _changeProvider;

        public OpeningHostUpdater(CutDocumentManager docH, bool undo, IChangesProvider changeProvider)
        {
            _docH = docH;
            _undo = undo;

            _changeProvider = changeProvider;
        }

        public IOpeningUpdateResult Provide(ElementPair item)
        {
            IOpeningUpdateResult updateResult = null;

            var changes = _changeProvider.Provide(item);

            if (!changes.IsNullOrEmptyIList())
            {
                ElementInfoCS hostInfo = ElementInfoCS.GetHostData(item.oElement);

                if (hostInfo?.HostElement != null)
                {
                    item.HostElement = new CutOpeningPro.Models.HostElements.HostElement(hostInfo.Element);
                    item.AssignHostSharedParameter();
                }

                else if (item.oElement != null)
                {
                    DocumentUtils.DeleteElement(item.oElement);
                    item.PairStateType = ElementChangeType.Delete;
                }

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
