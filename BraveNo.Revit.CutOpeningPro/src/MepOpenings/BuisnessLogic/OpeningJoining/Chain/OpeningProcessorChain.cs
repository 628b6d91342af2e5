using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    /// <summary>
    /// Processes a list of element pairs using a chained set of processors.
    /// Each processor in the chain is responsible for handling a subset of the pairs.
    /// </summary>
    public class OpeningProcessorChain : IOpeningProcessorChain
    {
        public IOpeningProcessor Processor { get; set; }
        public Func<List<ElementPair>, bool> Predicate { get; set; }
        public IOpeningProcessorChain Next { get; set; } = new OpeningProcessorChainEmpty();

        public OpeningProcessorChain(Func<List<ElementPair>, bool> predicate, IOpeningProcessor mainRule)
        {
            Predicate = predicate;
            Processor = mainRule;
        }

        /// <summary>
        /// Processes a list of element pairs using a chained set of processors.
        /// If a processor's predicate is true, it handles the pairs.
        /// Otherwise, the next processor in the chain attempts to handle the pairs.
        /// </summary>
        /// <param name="pairs">Element pairs to be processed.</param>
        /// <param name="allPairs">List of all pairs to consider in the processing.</param>
        /// <returns>List of processed element pairs.</returns>
        /// 
        public List<ElementPair> ProcessOpenings(List<ElementPair> pairs, List<ElementPair> allPairs )
        {
            // A null predicate counts as false, so that link is skipped and the pairs go to Next
            // rather than throwing.
            if (Predicate != null && Predicate(pairs))
            {
                // Only the first matching link runs; its result is returned without consulting
                // Next.
                return Processor.ProcessPairs(pairs, allPairs);
            }
            else
            {
                // Next defaults to the empty chain, so a chain where no predicate matches returns
                // an empty list rather than null.
                return Next.ProcessOpenings(pairs, allPairs);
            }
        }
    }
}
