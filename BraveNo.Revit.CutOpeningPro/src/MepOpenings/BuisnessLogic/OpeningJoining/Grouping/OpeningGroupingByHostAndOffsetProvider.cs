/*
 * Splits openings into join candidates. Pairs are bucketed by host GUID in ascending key order,
 * hosts with a single pair are dropped, each remaining pair gets its join outline calculated, and
 * pairs still lacking an outline are discarded. The survivors of each host are split by
 * JoineryUtils using the largest intersection offset tolerance found on them or their sub-pairs.
 * Only groups of two or more are kept, and the result is an empty list, never null, when nothing
 * qualifies.
 */
using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.OpeningUtils;
using System.Linq;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Grouping
{
    public class OpeningGroupingByHostAndOffsetProvider : IValueProvider<List<ElementPair>, List<List<ElementPair>>>
    {
        public List<List<ElementPair>> Provide(List<ElementPair> openings)
        {
            List<List<ElementPair>> result = new List<List<ElementPair>>();
            var groupedElementPairsByHost = openings.GroupBy(op => op.HostElement.GUID).OrderBy(openingsByHostGroup => openingsByHostGroup.Key);
            if (groupedElementPairsByHost != null)
            {
                if (groupedElementPairsByHost.Any(x => x?.Count() > 1))
                {
                    foreach (var elementPairsByHost in groupedElementPairsByHost.Where(x => x != null && x.Count() > 1).Select(x => x.ToList()).ToList())
                    {
                        // Calculating the outline here works on the pairs themselves, and the
                        // FindAll that follows relies on it to fill OpeningOutlineForJoin.
                        elementPairsByHost.ForEach(x => JoineryUtils.CalculateElementPairOutlineForJoinery(x));
                        var elementPairsWithJoinOutlines = elementPairsByHost.FindAll(y => y.OpeningOutlineForJoin != null);
                        if (!elementPairsWithJoinOutlines.IsNullOrEmptyIList() && elementPairsWithJoinOutlines.Count > 1)
                        {
                            // One offset is used for the whole host, taken as the largest
                            // tolerance among its pairs rather than each pair's own.
                            var offset = this.GetBiggestOffset(elementPairsWithJoinOutlines);
                            List<List<ElementPair>> groupedElements = JoineryUtils.GroupElementsForJoinByOffset(elementPairsWithJoinOutlines, offset);
                            if (groupedElements != null)
                            {
                                if (groupedElements.Any( x => x?.Count() > 1) )
                                {
                                    result.AddRange(groupedElements.FindAll(x => x?.Count() > 1));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Starts at zero and keeps the maximum IntersectionOffsetTollerance over the pairs and one
        /// level of their sub-pairs, skipping any without settings. Example: tolerances 0.1 and 0.3
        /// plus a sub-pair at 0.5 give 0.5, while negative values or no settings at all leave 0.
        /// </summary>
        private double GetBiggestOffset(List<ElementPair> groupPairs)
        {
            var offset = 0d;
            foreach (var pair in groupPairs)
            {
                if (pair.JoinerySettings != null)
                {
                    if (offset < pair.JoinerySettings.IntersectionOffsetTollerance)
                    {
                        offset = pair.JoinerySettings.IntersectionOffsetTollerance;
                    }
                }
                if (!pair.SubElementPairs.IsNullOrEmptyIList())
                {
                    foreach (var subPair in pair.SubElementPairs)
                    {
                        if (subPair.JoinerySettings != null)
                        {
                            if (offset < subPair.JoinerySettings.IntersectionOffsetTollerance)
                            {
                                offset = subPair.JoinerySettings.IntersectionOffsetTollerance;
                            }
                        }
                    }
                }                
            }
            return offset;
        }
    }
}
