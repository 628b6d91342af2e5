/*
 * Merges nearby openings that share a host, using each pair's joinery settings.
 * AutoJointOpeningsWithGroupingByHost picks the pairs allowed to join and groups them by host. For
 * each group it computes a join outline per pair, takes the largest intersection tolerance, and
 * asks JoineryUtils.JoinOpeningsByOffset to merge them, returning every pair produced by joins.
 * CheckIfAdditionalJoinLoopIsNeeded repeats the same grouping, outline and tolerance steps but
 * only asks JoineryUtils.CheckIfJoinAvailable, so a caller can tell whether another join pass
 * would still find something to merge. Both methods swallow exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Revit.Extentions.Utilities;
using ModelDataAnalyzerOld = BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair.ModelDataAnalyzerOld;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.OpeningUtils
{
    public class JoineryUtilsByConfig
    {
        /// <summary>
        /// Returns the pairs created by joins across all hosts. The list is empty when the input is
        /// null or empty, when no pair qualifies, or when no join succeeds. If an exception occurs,
        /// it holds whatever joins were collected before it.
        /// </summary>
        public static List<ElementPair> AutoJointOpeningsWithGroupingByHost(JoineryType joineryType, CutDocumentManager cutDocumentManager, List<ElementPair> elementPairs)
        {
            List<ElementPair> NewOpenningPairs = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                try
                {
                    List<ElementPair> newElementPairs = null;
                    // For Auto and AutoStruct, only pairs whose JoinerySettings exist with
                    // AutoJoin set take part; any other joinery type passes every pair through
                    // unfiltered.
                    switch (joineryType)
                    {
                        case JoineryType.Auto:
                        case JoineryType.AutoStruct:
                            newElementPairs = elementPairs.Where(x => x.JoinerySettings != null && x.JoinerySettings.AutoJoin == true).Select(x => x).ToList();
                            break;
                        default:
                            newElementPairs = elementPairs;
                            break;
                    }
                    if (!CollectionUtils.IsNullOrEmptyIList(newElementPairs))
                    {
                        if (joineryType == JoineryType.Auto || joineryType == JoineryType.AutoStruct)
                        {
                            // The status message is shown only for the automatic joinery types.
                            ProgressUtilities.SetStatus(Ac.Mui.Localization.GetString("messageAutoJoiningOpenings"));
                        }
                        // Joins are only attempted within one host group, so openings on different
                        // hosts are never merged here.
                        Dictionary<string, List<ElementPair>> hostIdToElementPairs = ElementPairUtils.GroupByHost(newElementPairs);
                        if (!CollectionUtils.IsEmpty(hostIdToElementPairs))
                            foreach (KeyValuePair<string, List<ElementPair>> kv in hostIdToElementPairs)
                            {
                                // i is a pass counter, not an index into the group. It advances
                                // only when a pass makes no join, so after a successful join the
                                // same group is examined again with its updated entries. A group
                                // with fewer than two usable pairs ends after one pass per entry.
                                int i = 0;
                                while (i < kv.Value.Count)
                                {
                                    List<ElementPair> pairs = kv.Value;
                                    if (!CollectionUtils.IsNullOrEmptyIList(pairs) && pairs.Count > 1)
                                    {
                                        // Pairs for which no join outline can be computed are
                                        // dropped, and a group needs at least two remaining pairs
                                        // to attempt a join.
                                        pairs.ForEach(x => JoineryUtils.CalculateElementPairOutlineForJoinery(x));
                                        pairs = pairs.Where(x => x.OpeningOutlineForJoin != null).Select(x => x).ToList();
                                        if (!CollectionUtils.IsNullOrEmptyIList(pairs) && pairs.Count > 1)
                                        {
                                            // The whole group uses one tolerance: the largest
                                            // IntersectionOffsetTollerance among its pairs and
                                            // their sub-pairs. For example, pair A at 0.05 with a
                                            // sub-pair at 0.1, plus a pair B without settings,
                                            // gives 0.1. Starting from 0 means missing or negative
                                            // tolerances leave it at 0.
                                            double maxTollerance = 0;
                                            foreach (ElementPair elementPair in pairs)
                                            {
                                                if (elementPair.JoinerySettings != null && maxTollerance < elementPair.JoinerySettings.IntersectionOffsetTollerance)
                                                {
                                                    maxTollerance = elementPair.JoinerySettings.IntersectionOffsetTollerance;
                                                }
                                                if(!CollectionUtils.IsNullOrEmptyIList(elementPair.SubElementPairs))
                                                {
                                                    foreach(ElementPair subElementPair in elementPair.SubElementPairs)
                                                    {
                                                        if (subElementPair.JoinerySettings != null && maxTollerance < subElementPair.JoinerySettings.IntersectionOffsetTollerance)
                                                        {
                                                            maxTollerance = subElementPair.JoinerySettings.IntersectionOffsetTollerance;
                                                        }
                                                    }
                                                }
                                            }
                                            List<ElementPair> joinedOpeningPairsInJoinyProcess = new List<ElementPair>();
                                            // On success, the joined pairs are written back into
                                            // this host group's list, and the pairs produced by
                                            // the join are merged into the method's result list.
                                            if (JoineryUtils.JoinOpeningsByOffset(cutDocumentManager, pairs, maxTollerance, ref joinedOpeningPairsInJoinyProcess, joineryType))
                                            {
                                                List<ElementPair> NewPairs = kv.Value;
                                                ModelDataAnalyzerOld.UpdateElementPairEntries(pairs, ref NewPairs);
                                                ModelDataAnalyzerOld.UpdateElementPairEntries(joinedOpeningPairsInJoinyProcess, ref NewOpenningPairs);
                                            }
                                            else
                                            {
                                                ++i;
                                            }
                                        }
                                        else
                                        {
                                            ++i;
                                        }
                                    }
                                    else
                                    {
                                        ++i;
                                    }
                                }
                            }
                    }
                }
                catch
                { }
            }
            return NewOpenningPairs;
        }

        /// <summary>
        /// Reports whether any host group still has at least two pairs with join outlines that
        /// JoineryUtils.CheckIfJoinAvailable accepts at the group's largest tolerance. Unlike the
        /// join method, it does not filter on AutoJoin. It returns false on null or empty input or
        /// on any exception.
        /// </summary>
        public static bool CheckIfAdditionalJoinLoopIsNeeded(List<ElementPair> elementPairs)
        {
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                try
                {
                    
                    {
                        Dictionary<string, List<ElementPair>> hostIdToElementPairs = ElementPairUtils.GroupByHost(elementPairs);
                        if (!CollectionUtils.IsEmpty(hostIdToElementPairs))
                            foreach (KeyValuePair<string, List<ElementPair>> kv in hostIdToElementPairs)
                            {
                                for (int i = 0; i < kv.Value.Count; i++)
                                {
                                    List<ElementPair> pairs = kv.Value;
                                    if (!CollectionUtils.IsNullOrEmptyIList(pairs) && pairs.Count > 1)
                                    {
                                        // The outline calculation and the tolerance search repeat
                                        // the join pass step for step, so the check sees the same
                                        // candidates and tolerance that a join would use.
                                        pairs.ForEach(x => JoineryUtils.CalculateElementPairOutlineForJoinery(x));
                                        pairs = pairs.Where(x => x.OpeningOutlineForJoin != null).Select(x => x).ToList();
                                        if (!CollectionUtils.IsNullOrEmptyIList(pairs) && pairs.Count > 1)
                                        {
                                            double maxTollerance = 0;
                                            foreach (ElementPair elementPair in pairs)
                                            {
                                                if (elementPair.JoinerySettings != null && maxTollerance < elementPair.JoinerySettings.IntersectionOffsetTollerance)
                                                {
                                                    maxTollerance = elementPair.JoinerySettings.IntersectionOffsetTollerance;
                                                }
                                                if (!CollectionUtils.IsNullOrEmptyIList(elementPair.SubElementPairs))
                                                {
                                                    foreach (ElementPair subElementPair in elementPair.SubElementPairs)
                                                    {
                                                        if (subElementPair.JoinerySettings != null && maxTollerance < subElementPair.JoinerySettings.IntersectionOffsetTollerance)
                                                        {
                                                            maxTollerance = subElementPair.JoinerySettings.IntersectionOffsetTollerance;
                                                        }
                                                    }
                                                }
                                            }
                                            if (JoineryUtils.CheckIfJoinAvailable(pairs, maxTollerance))
                                            {
                                                // The first host group that can still be joined ends
                                                // the search.
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                    }
                }
                catch
                { }
            }
            return false;
        }
    }
}
