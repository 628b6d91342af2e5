/*
 * Merges groups of MEP opening pairs into single joined openings. ProcessPairs asks the grouper to
 * split the incoming pairs into groups. For each group, JoinPairs also pulls in other pairs from
 * allPairs that share the host and lie inside the group's pre-join outline, then passes the group
 * to the joiner. When a join succeeds, every member is removed from allPairs by GUID. Because
 * allPairs is the caller's shared list and is changed in place, later groups and the caller no
 * longer see pairs that an earlier join consumed.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Geometry;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Revit.CutOpeningPro.OpeningUtils;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Join
{
    public class OpeningJoinProcessor : IOpeningProcessor
    {
        private CutDocumentManager _docH;
        /// <summary>
        /// Splits the incoming pairs into the groups that are each joined into one opening.
        /// </summary>
        private IValueProvider<List<ElementPair>, List<List<ElementPair>>> _openingsGrouper;
        /// <summary>
        /// Builds the outline that a group would cover once joined; extra pairs must lie inside it
        /// to be added to the group.
        /// </summary>
        private IValueProvider<List<ElementPair>, Outline> _preJoinOutlineFactory;
        private IValueProvider<List<ElementPair>, ElementPair> _openingsJoiner;

        public OpeningJoinProcessor(CutDocumentManager docH,
                                    IValueProvider<List<ElementPair>, List<List<ElementPair>>> openingsGrouper,
                                    IValueProvider<List<ElementPair>, Outline> preJoinOutlineFactory,
                                    IValueProvider<List<ElementPair>, ElementPair> openingsJoiner)
        {
            _docH = docH;
            _openingsGrouper = openingsGrouper;
            _preJoinOutlineFactory = preJoinOutlineFactory;
            _openingsJoiner = openingsJoiner;
        }

        public List<ElementPair> ProcessPairs(List<ElementPair> pairs, List<ElementPair> allPairs)
        {
            // A missing grouper gives null here, so the method returns an empty list and allPairs
            // is left untouched.
            var groupedPairs = _openingsGrouper?.Provide(pairs);
            if (!CollectionUtils.IsNullOrEmptyIList(groupedPairs))
            {
                return JoinPairs(groupedPairs, allPairs);
            }
            return new List<ElementPair>();
        }

        /// <summary>
        /// Returns only the joined pairs that were created; groups the joiner turns down add
        /// nothing and leave their members in allPairs.
        /// </summary>
        private List<ElementPair> JoinPairs(List<List<ElementPair>> groupedPairs, List<ElementPair> allPairs)
        {
            List<ElementPair> additionalPairs = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmptyIList(groupedPairs))
            {
                foreach (var group in groupedPairs)
                {
                    var addi = FindAdditionalInsideOpenings(group, allPairs);
                    if (!CollectionUtils.IsNullOrEmptyIList(addi))
                    {
                        // The grouper's list is extended in place, so the joiner and the removal
                        // below both see the added pairs as group members.
                        group.AddRange(addi);
                    }

                    var pair = _openingsJoiner.Provide(group);
                    if (pair != null)
                    {
                        // Removal matches on GUID and covers both the original and the added
                        // members, so none of them can be picked up again by a later group.
                        allPairs.RemoveAll(x => group.Any(s => s.GUID == x.GUID));
                        additionalPairs.Add(pair);
                    }
                }
            }
            return additionalPairs;
        }

        /// <summary>
        /// Returns null when no outline factory is set or no candidates share the host; otherwise
        /// it returns a list that may be empty once the containment filter has run.
        /// </summary>
        private List<ElementPair> FindAdditionalInsideOpenings(List<ElementPair> pairs, List<ElementPair> allPairs)
        {
            var upperOutline = _preJoinOutlineFactory?.Provide(pairs);
            if (upperOutline != null)
            {
                // Candidates are pairs not already in the group, matched by PairGuid, that sit on
                // the same host element as the group's first pair.
                var additionalPairs = allPairs.FindAll(x => pairs.All(p => p.PairGuid != x.PairGuid) &&
                                                       x.HostElement.GUID == pairs[0].HostElement.GUID);
                if (!CollectionUtils.IsNullOrEmptyIList(additionalPairs))
                {
                    // Elements are collected for the candidates before their joinery outline is
                    // calculated, and in that order, because the filter below reads
                    // OpeningOutlineForJoin.
                    _docH.CollectElementsForOpeningElementPairs(additionalPairs);
                    additionalPairs.ForEach(OpeningUtils.JoineryUtils.CalculateElementPairOutlineForJoinery);
                    // Drops candidates with no joinery outline or whose outline is not inside the
                    // group outline, using the 0.03 tolerance argument.
                    additionalPairs.RemoveAll(x => x.OpeningOutlineForJoin == null ||
                    !upperOutline.ContainsOtherOutline(x.OpeningOutlineForJoin, 0.03));
                    return additionalPairs;
                }
            }
            return null;
        }

        private void JoinOpeningsInsideOpening(List<ElementPair> joinedPairs, List<ElementPair> allPairs)
        {
            try
            {
                foreach (var pair in joinedPairs)
                {
                    var additionalPairs = allPairs.FindAll(x => x.HostElement.GUID == pair.HostElement.GUID);
                    if (!CollectionUtils.IsNullOrEmptyIList(additionalPairs))
                    {
                        _docH.CollectElementsForOpeningElementPairs(additionalPairs);
                        additionalPairs.ForEach(OpeningUtils.JoineryUtils.CalculateElementPairOutlineForJoinery);
                        additionalPairs.RemoveAll(x => x.OpeningOutlineForJoin == null);
                        var upperOutline = BraveNo.Geometry.BoundingBoxUtils.GetOutline(BraveNo.Geometry.BoundingBoxUtils.GetBoundingBox(pair.oElement));


                        if (upperOutline != null)
                        {
                            var newLowerPairs = additionalPairs.FindAll(x => upperOutline.ContainsOtherOutline(x.OpeningOutlineForJoin, 0.03));
                            if (!CollectionUtils.IsNullOrEmptyIList(newLowerPairs))
                            {
                                newLowerPairs.Insert(0, pair);
                                var joinedPairs2 = JoinPairs(new List<List<ElementPair>>() { newLowerPairs}, allPairs);
                                if (!CollectionUtils.IsNullOrEmptyIList(joinedPairs2))
                                {
                                    JoinOpeningsInsideOpening(joinedPairs2, allPairs);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
