/*
 * Reconciles an opening's family type with its recorded shape when any change provider reports a
 * change. In undo mode it restores the type: it parses the stored family-and-type text and looks
 * up a matching Generic Model symbol. Failing that, it falls back to the symbol for the current
 * shape, then reports Updated or FailedToChangeType. Otherwise it accepts the element as it now
 * is: the shape is re-derived from the element, and the stored family-and-type name and both shape
 * fields are overwritten. With no changes the result is null.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Common.ValueProviders.Interfaces;
using System.Collections.Generic;
using BraveNo.Utilities;
using System;
using System.Linq;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningShapeUpdater : IValueProvider<ElementPair, IOpeningUpdateResult>
    {
        CutDocumentManager _docH;
        bool _undo;
        List<IChangesProvider> _changeProviders;

        ElementShapeByOpeningProvider _shapeProvider;
        public OpeningShapeUpdater(CutDocumentManager docH, bool undo, List<IChangesProvider> changeProviders)
        {
            _docH = docH;
            _undo = undo;
            _changeProviders = changeProviders;

            _shapeProvider = new ElementShapeByOpeningProvider();
        }

        public IOpeningUpdateResult Provide(ElementPair item)
        {
            IOpeningUpdateResult updateResult = null;

            if (_changeProviders.Any(x => !x.Provide(item).IsNullOrEmptyIList()))
            {
                if (_undo)
                {
                    FamilySymbol element = null;

                    if (!string.IsNullOrWhiteSpace(item.FamilyAndType))
                    {
                        // The text is read as family and type around one colon. Example: "Round
                        // Opening : 200" splits into "Round Opening " and " 200", trimmed to
                        // family "Round Opening" and type "200". Text with no colon or with
                        // several colons skips the lookup and goes to the fallback.
                        var spItems = item.FamilyAndType.Split(new string[] { ":" }, StringSplitOptions.None);

                        if (spItems != null && spItems.Length == 2)
                        {
                            // The search covers only Generic Model symbols in the opening's own
                            // document.
                            var FSymbols = CollectorUtils.GetFamilySymbolsOfCategory(item.oElement.Document, BuiltInCategory.OST_GenericModel);

                            if (!CollectionUtils.IsNullOrEmpty(FSymbols))
                            {
                                element = CollectorUtils.GetFamilySymbolByNameAndFamilyName(spItems[1].Trim(), spItems[0].Trim(), FSymbols, true);
                            }
                        }
                    }

                    if (element == null)
                    {
                        // The fallback looks up the symbol by CurrentElementForm in the current
                        // project document.
                        element = CutDocumentManager.GetOpeningSymbolByOpeningShape(_docH.CurrentProjectDocument, item.CurrentElementForm);
                    }

                    updateResult = new OpeningUpdateResult()
                    {
                        Pair = item,
                    };

                    // The type counts as changed when ChangeTypeId re-creates the element or the
                    // element now carries the symbol's type; finding no symbol at all is a failure.
                    if (element != null && (item.oElement.ChangeTypeId(element.Id) != ElementId.InvalidElementId || item.oElement.GetTypeId() == element.Id))
                    {
                        updateResult.UpdateResult = ElementChangeTypeResult.Updated;

                    }
                    else
                    {
                        updateResult.UpdateResult = ElementChangeTypeResult.FailedToChangeType;
                    }
                }

                else
                {
                    // Not undoing, so the element's present shape becomes the recorded one.
                    OpeningShape formType = _shapeProvider.Provide(item);

                    item.FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(item.oElement, true);

                    // Both fields are set, so the recorded and current shape agree after the
                    // update.
                    item.ElementForm = formType;
                    item.CurrentElementForm = formType;

                    updateResult = new OpeningUpdateResult()
                    {
                        Pair = item,
                        UpdateResult = ElementChangeTypeResult.Updated
                    };
                }
            }

            return updateResult;
        }
    }
}
