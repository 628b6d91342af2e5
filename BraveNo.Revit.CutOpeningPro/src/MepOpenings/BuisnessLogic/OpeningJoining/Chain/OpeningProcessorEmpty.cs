using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    /// <summary>
    /// Represents an instance of a class that processes elements with no operation and returns an empty list.
    /// </summary>
    public class OpeningProcessorEmpty : IOpeningProcessor
    {
        public List<ElementPair> ProcessPairs(List<ElementPair> pairs, List<ElementPair> allPairs)
        {
            // The pairs are ignored and a fresh empty list is returned, so callers always get a
            // non-null result.
            return new List<ElementPair>();
        }
    }
}
