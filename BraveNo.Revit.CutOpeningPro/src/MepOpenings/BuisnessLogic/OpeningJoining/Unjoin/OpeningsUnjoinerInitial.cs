/*
 * Unjoins each selected pair on its own through JoineryUtils.UnjoinOpenings, regenerating the
 * document after every pair that yields results. Sub-pairs with an element are kept and can
 * optionally have their elevation recalculated. A pair's sub-pairs enter the result only when at
 * least two survive. Unlike OpeningsUnjoiner, no sub-transaction is used and no Delete-state pairs
 * are returned. Construct passes the stored settings to the static method, which can also be
 * called without an instance.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Repository.Data.Factory.Interfaces;
using System.Collections.Generic;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.ElementUtils;
using BraveNo.Revit.UnitUtilities;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Unjoin
{
    public class OpeningsUnjoinerInitial : IFactory<List<ElementPair>, List<ElementPair>>
    {
        private CutDocumentManager _docH;
        private bool _recalculateElevation;

        public OpeningsUnjoinerInitial(CutDocumentManager docH, bool recalculateElevation)
        {
            _docH = docH;
            _recalculateElevation = recalculateElevation;
        }

        public List<ElementPair> Construct(List<ElementPair> selectedOpeningPairs)
        {
            return UnjoinOpeningsWithElevationReaclaculation(selectedOpeningPairs, _docH, _recalculateElevation);
        }

        public static List<ElementPair> UnjoinOpeningsWithElevationReaclaculation(List<ElementPair> selectedOpeningPairs,
                                                                                  CutDocumentManager docManager,
                                                                                  bool recalculateElevation)
        {
            List<ElementPair> newPairs = new List<ElementPair>();
            foreach (var pair in selectedOpeningPairs)
            {
                // Passing one pair at a time keeps each pair's sub-pairs separate, so the two-item
                // check below applies per joined opening.
                var items = OpeningUtils.JoineryUtils.UnjoinOpenings(docManager, new List<ElementPair>() { pair });
                if (!(CollectionUtils.IsNullOrEmpty(items)))
                {
                    docManager.RegenerateDocument();
                    if (!CollectionUtils.IsNullOrEmpty(items))
                    {
                        List<ElementPair> subPairs = new List<ElementPair>();
                        foreach (var item in items)
                        {
                            if (item?.oElement != null)
                            {
                                // Elevation is recalculated only for sub-pairs that have an
                                // element, and before they are added.
                                if (recalculateElevation)
                                    item.CalculateElevation(docManager.UiApp);
                                subPairs.Add(item);
                            }
                        }
                        // A pair that leaves one or no usable sub-pair adds nothing; for example,
                        // three sub-pairs with only one element give an empty contribution.
                        if (!CollectionUtils.IsNullOrEmpty(subPairs) && subPairs.Count > 1)
                        {
                            newPairs.AddRange(subPairs);
                        }
                    }
                }
            }
            return newPairs;
        }
    }
}
