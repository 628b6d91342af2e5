/*
 * Sorts a list of element pairs into the lists of a PairsParsingResult. Each pair is first filled
 * in by a PairInfoFillerProvider, and pairs it marks with an exclude category or reason go
 * straight to NotSupportedElements. The remaining pairs are passed to an opening insertion data
 * provider, which is built by a factory over an IntersectionResultProvider. Valid insertion data
 * puts the pair in ValidPairs with its full-intersection flag. Invalid data copies the insertion
 * status onto the pair and routes it to IntersectionNotFound or NotSupportedIntersection. Progress
 * is reported only while a progress display is shown.
 */
using System;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Utilities;
using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing
{
    public class NewPairsParser :
        IValueProvider<List<ElementPair>, PairsParsingResult>
    {
        /// <summary>
        /// All three fields are set once in the constructor from the same document manager and
        /// reused for every pair.
        /// </summary>
        private CutDocumentManager _docH;
        private IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;
        private IValueProvider<ElementPair, ElementPair> _pairInfoFiller;

        public NewPairsParser(CutDocumentManager docH)
        {
            _docH = docH;
            _pairInfoFiller = new PairInfoFillerProvider(docH);

            var intersectProvider = new IntersectionResultProvider(_docH);
            // The factory is given true and the intersection provider, and Construct binds the
            // resulting provider to the same document manager.
            _insertionDataProvider = new OpeningInsertionDataProviderFactory(true, intersectProvider)
                .Construct(_docH);
        }

        public PairsParsingResult Provide(List<ElementPair> pairs)
        {
            PairsParsingResult result = new PairsParsingResult();

            if(ProgressUtilities.IsShown())
            {
                // The counter is sized to the full input, so it matches the one increment per pair
                // made in the loop.
                ProgressUtilities.InitCounter(pairs.Count, true);
            }

            int counter = 0;

            foreach (ElementPair pair in pairs)
            {
                if (ProgressUtilities.IsShown())
                {
                    // The counter advances only while progress is shown, and it is used only for
                    // the "n/total" text.
                    counter++;
                    ProgressUtilities.IncrementProgressCounter(true);

                    ProgressUtilities.SetComment( string.Format(Ac.Mui.Localization.GetString("messageAnalyzingInterferencePairs", "Analyzing interference check file pairs : {0}/{1}"), counter, pairs.Count), true);
                }

                var newPair = _pairInfoFiller.Provide(pair);

                // A non-zero exclude value means the filler rejected the pair, for example when
                // the host is a FaceWall. Such pairs skip the insertion calculation entirely.
                if (newPair.ExcludeCategory != 0 || newPair.ExcludeReason != 0)
                {
                    result.NotSupportedElements.Add(newPair);
                    continue;
                }

                IOpeningInsertionData insertData = _insertionDataProvider.Provide(newPair);

                if (insertData != null && insertData.IsValid())
                {
                    // FullIntersect is copied from the insertion data only for valid pairs.
                    newPair.FullIntersect = insertData.FullIntersection;
                    result.ValidPairs.Add(newPair);
                }
                else if (insertData != null)
                {
                    // The insertion status replaces any exclude values on the pair, so later
                    // stages read the reason from the pair itself.
                    newPair.ExcludeCategory = insertData.InsertionStatusCategory;
                    newPair.ExcludeReason = insertData.InsertionStatus;

                    // Only a missing intersection for the location line gets its own list, and
                    // every other status counts as an unsupported intersection.
                    switch (insertData.InsertionStatus)
                    {
                        case Enums.ExcludeReason.IntersectionNotFoundForLocationLine:
                            result.IntersectionNotFound.Add(newPair);
                            break;
                        default:
                            result.NotSupportedIntersection.Add(newPair);
                            break;
                    }
                }

            }

            if (ProgressUtilities.IsShown())
            {
                // Once the loop ends, the comment is cleared before ProgressMargue is called.
                ProgressUtilities.SetComment(String.Empty, false);
                ProgressUtilities.ProgressMargue();
            }

            return result;
        }
    }
}
