using System;
using System.Collections.Generic;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    /// <summary>
    /// Represents an element in a chain of responsibility for processing openings.
    /// </summary>
    public interface IOpeningProcessorChain
    {
        /// <summary>
        /// Gets or sets the opening processor associated with this chain element.
        /// </summary>
        IOpeningProcessor Processor { get; set; }

        /// <summary>
        /// Gets or sets the next element in the chain.
        /// </summary>
        IOpeningProcessorChain Next { get; set; }   

        /// <summary>
        /// Gets or sets the predicate function that determines whether this chain element should be processed.
        /// </summary>
        Func<List<ElementPair>, bool> Predicate { get; set; }

        /// <summary>
        /// Processes the openings in the chain.
        /// </summary>
        /// <param name="pairs">The list of all element pairs.</param>
        /// <param name="allPairs">The list of all element pairs in the chain.</param>
        List<ElementPair> ProcessOpenings(List<ElementPair> pairs, List<ElementPair> allPairs);
    }
}
