/*
 * Copies the data of a joined opening's sub-pairs onto the pair that stands for the joined
 * opening. Depth and the offsets take their maximum over all sub-pairs and are written to the
 * element's parameters. The offsets are also stored on the pair. Cut category and config name come
 * from the first sub-pair, and marking values are deduplicated, sorted and joined. After export
 * parameters are written, a fixed sequence of assignments runs on the pair; an exception there is
 * swallowed and Copy returns true regardless.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using BraveNo.Common.ValueCopier;
using BraveNo.ElementUtils;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining
{
    public class OpeningsParametersCopier : IValueCopier<List<ElementPair>, ElementPair>
    {
        CutDocumentManager _docH;
        public OpeningsParametersCopier(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public bool Copy(List<ElementPair> pairs, ElementPair pair)
        {
            var param = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);

            // Max throws on an empty list, and pairs[0] is read below, so Copy needs at least one
            // sub-pair. Example: sub-pairs with CutOffset 0.1 and 0.25 give the joined opening
            // 0.25.
            double cutoffset = pairs.Max(x => x.CutOffset);

            ParameterUtils.SetParameterValue(param, cutoffset);

            pair.CutOffset = cutoffset;

            var depthParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);

            double depth = pairs.Max(x => x.Depth);

            ParameterUtils.SetParameterValue(depthParam, depth);

            var depthOffsetParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);

            double depthOffset = pairs.Max(x => x.DepthOffset);

            ParameterUtils.SetParameterValue(depthOffsetParam, depthOffset);

            pair.DepthOffset = depthOffset;

            var aTCOParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);

            var maxATCO = pairs.Max(x => x.AdditionalTopCutOffset);

            ParameterUtils.SetParameterValue(aTCOParam, maxATCO);

            pair.AdditionalTopCutOffset = maxATCO;

            var aBCOParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);

            var maxABCO = pairs.Max(x => x.AdditionalBottomCutOffset);

            ParameterUtils.SetParameterValue(aBCOParam, maxABCO);

            pair.AdditionalBottomCutOffset = maxABCO;

            pair.CuttingElement.CutCategoryName = pairs[0].CuttingElement.CutCategoryName;

            pair.CuttingElement.ExportParameters = ElementPairUtils.GetCommonExportParameters(pairs);

            List<string> markingValues = new List<string>();

            // The linear check drops repeats. For example "M1", "M2", "M1" leaves two entries,
            // which are then sorted and joined with ", ".
            foreach (var subP in pairs)
            {
                if (markingValues.All(x => x != subP.MarkingValue))
                {
                    markingValues.Add(subP.MarkingValue);
                }
            }

            if (!markingValues.IsNullOrEmptyIList())
            {
                markingValues.Sort(new AlphanumComparatorFast<string>(false));

                pair.MarkingValue = string.Join(", ", markingValues);
            }

            pair.ProcessedByConfigName = pairs[0].ProcessedByConfigName;

            ElementPairUtils.CollectMepSystemsData(pairs, pair);

            ElementPairUtils.DefineElevetionCalculationSystemAndTypeBySubPairs(pair, pairs);

            // This runs before the try block, so export parameters are written even if a later
            // assignment throws.
            CutDocumentManager.WriteParamsToElement(pair.oElement, pair.CuttingElement.ExportParameters);

            // Shape and marking are assigned first, then the document is regenerated, and only
            // then are schedule level and elevation computed from the refreshed model. An
            // exception stops the remaining steps silently.
            try
            {
                pair.AssignShapeValue(_docH.UiApp);

                pair.AssignMarkingValue(_docH.UiApp);

                _docH.RegenerateDocument();

                pair.SetScheduleLevelForOpening(_docH.UiApp);

                string calculationErrorMessage = string.Empty;

                // The elevation error message is collected but not used further.
                pair.CalculateElevation(_docH.UiApp, out calculationErrorMessage);

                pair.AssignDateCreated(_docH.UiApp);

                pair.AssignUserName(_docH.UiApp);

                pair.AssignShapeValue(_docH.UiApp);

                pair.AssignHostSharedParameter();

                pair.AssignConfigName(_docH.UiApp);

                pair.AssignMepSystemDataParameters();

                pair.CopyHostParameters();
            }

            catch
            { }

            return true;
        }
    }
}
