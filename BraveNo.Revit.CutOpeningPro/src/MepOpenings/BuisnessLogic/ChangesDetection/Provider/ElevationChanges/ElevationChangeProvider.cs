/*
 * Detects whether an opening's stored elevation no longer matches the value computed now. For a
 * pair with an element, it reads the opening-elevation parameter, resolves the reference level
 * through ElementPairLevelProvider, and recomputes the elevation with the pair's calculation code
 * against that level. It reports ChangeElevation when the stored and recomputed values differ.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ElevationChanges
{
    public class ElevationChangeProvider : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        private CutDocumentManager _docH;
        /// <summary>
        /// Created once per provider, so its per-document level cache is shared by every pair this
        /// instance checks.
        /// </summary>
        private ElementPairLevelProvider _elementPairLevelProvider;

        public ElevationChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _elementPairLevelProvider = new ElementPairLevelProvider(_docH);
        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
            List<ElementChangeType> changes = new List<ElementChangeType>();

            try
            {
                var changeType = ElementChangeType.None;

                if (item.oElement != null)
                {
                    // The parameter is found through its multi-language name; without it the
                    // opening has no stored elevation, and no change is reported.
                    Parameter parameter = ParameterUtils.GetMultiLanguageParameter(item.oElement, GlobalParametersOpenings.ParameterName_OpeningElevation);
                    if (parameter != null)
                    {
                        double oldElevation = ParameterUtils.GetParameterValueAsDoubleNotNullable(parameter);
                        Level openingLevel = _elementPairLevelProvider.Provide(item);
                        // Recomputed for this single element against openingLevel, which is null
                        // when the level lookup failed or threw.
                        double newElevation = CalculateElevations.CalculateElevationss
                                                   (item.ElevationCalculationCode,
                                                   new List<Element>() { item.oElement },
                                                   "",
                                                   _docH.UiApp, false, openingLevel, false, true, null);
                        // Compared through DoubleUtilities.IsDoublesEqual instead of ==; only a
                        // difference that this check rejects marks the change.
                        if (!DoubleUtilities.IsDoublesEqual(oldElevation, newElevation))
                        {
                            changeType = ElementChangeType.ChangeElevation;
                        }
                    }
                }

                if (changeType != ElementChangeType.None)
                {
                    changes.Add(changeType);
                }

            }
            catch (Exception ex)
            {

            }

            // Holds at most one entry. It is empty when the element or parameter is missing, the
            // values match, or an exception was swallowed.
            return changes;
        }

    }
}
