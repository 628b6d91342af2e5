using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    /// <summary>
    /// Represents an empty processing chain, which, when processing pairs, returns an empty list.
    /// This is typically the end of a chain when no other processors should act on the data.
    /// </summary>
    public class OpeningProcessorChainEmpty : IOpeningProcessorChain
    {
        /// <summary>
        /// Processor, Next and Predicate are never read here; the chain ends at this object
        /// whatever they hold.
        /// </summary>
        public IOpeningProcessor Processor { get; set; }
        public IOpeningProcessorChain Next { get; set; }
        public Func<List<ElementPair>, bool> Predicate { get; set; }

        /// <summary>
        /// Processes pairs of elements. (This implementation always returns an empty list.)
        /// </summary>
        /// <param name="pairs">A list of element pairs to be processed.</param>
        /// <param name="allPairs">A list of all pairs to consider when processing.</param>
        /// <returns>An empty list of processed element pairs.</returns>
        public List<ElementPair> ProcessOpenings(List<ElementPair> pairs, List<ElementPair> allPairs)
        {
            // A fresh list each call, so callers may add to the result without affecting other
            // calls.
            return new List<ElementPair>();
        }
    }
}
