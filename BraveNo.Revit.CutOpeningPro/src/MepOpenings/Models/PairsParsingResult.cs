/*
 * Collects element pairs sorted into one list of valid pairs and seven lists of reasons a pair
 * could not be used, from missing or excluding configuration to intersections that were not found
 * or not supported. Flag properties report which lists hold entries. AddNonValid merges another
 * result's failure lists into this one and leaves out pairs that match ones already present.
 */
using System.Collections.Generic;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.Models
{
    public class PairsParsingResult
    {
        /// <summary>
        /// Each list starts empty, but the public setters let callers replace it, and the flags
        /// below read whichever list is current.
        /// </summary>
        public List<ElementPair> ValidPairs { get; set; } = new List<ElementPair>();
        public List<ElementPair> MissingConfigs { get; set; } = new List<ElementPair>();
        public List<ElementPair> ExcludedByConfig { get; set; } = new List<ElementPair>();
        public List<ElementPair> ElementsWithError { get; set; } = new List<ElementPair>();
        public List<ElementPair> NotFoundElements { get; set; } = new List<ElementPair>();
        public List<ElementPair> NotSupportedElements { get; set; } = new List<ElementPair>();
        public List<ElementPair> NotSupportedIntersection { get; set; } = new List<ElementPair>();
        public List<ElementPair> IntersectionNotFound { get; set; } = new List<ElementPair>();

        public bool AnyValid => !ValidPairs.IsNullOrEmptyIList();

        /// <summary>
        /// True when any of the seven failure lists has entries. ValidPairs plays no part, so a
        /// result can be both AnyValid and AnyNonValid.
        /// </summary>
        public bool AnyNonValid => !MissingConfigs.IsNullOrEmptyIList() ||
                                   !ExcludedByConfig.IsNullOrEmptyIList() ||
                                   !ElementsWithError.IsNullOrEmptyIList() ||
                                   !NotFoundElements.IsNullOrEmptyIList() ||
                                   !NotSupportedElements.IsNullOrEmptyIList() ||
                                   !NotSupportedIntersection.IsNullOrEmptyIList() ||
                                   !IntersectionNotFound.IsNullOrEmptyIList();
        /// <summary>
        /// Narrower check that looks only at the two configuration-related lists, MissingConfigs
        /// and ExcludedByConfig.
        /// </summary>
        public bool AnyConfigNonValid => !MissingConfigs.IsNullOrEmptyIList() ||
                                         !ExcludedByConfig.IsNullOrEmptyIList();

        /// <summary>
        /// Only the seven failure lists are merged, and the argument's ValidPairs is ignored.
        /// Passing null throws as soon as its MissingConfigs is read.
        /// </summary>
        public void AddNonValid(PairsParsingResult parsingInsertionDataResult)
        {
            // FindAll finishes before AddRange runs, so each incoming pair is tested only against
            // pairs already here. An incoming pair is dropped if IsEqualOrSubOpening(incoming,
            // existing) holds for any existing pair, while two matching pairs that both arrive in
            // the argument are both added. Each list costs incoming times existing comparisons.
            MissingConfigs.AddRange(parsingInsertionDataResult.MissingConfigs.FindAll(x =>
                !MissingConfigs.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
            ExcludedByConfig.AddRange(parsingInsertionDataResult.ExcludedByConfig.FindAll(x =>
                !ExcludedByConfig.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
            ElementsWithError.AddRange(parsingInsertionDataResult.ElementsWithError.FindAll(x =>
                !ElementsWithError.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
            NotFoundElements.AddRange(parsingInsertionDataResult.NotFoundElements.FindAll(x =>
                !NotFoundElements.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
            NotSupportedElements.AddRange(parsingInsertionDataResult.NotSupportedElements.FindAll(x =>
                !NotSupportedElements.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
            NotSupportedIntersection.AddRange(parsingInsertionDataResult.NotSupportedIntersection.FindAll(x =>
                !NotSupportedIntersection.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
            IntersectionNotFound.AddRange(parsingInsertionDataResult.IntersectionNotFound.FindAll(x =>
                !IntersectionNotFound.Any(p => ElementPairUtils.IsEqualOrSubOpening(x, p))));
        }
    }
}
