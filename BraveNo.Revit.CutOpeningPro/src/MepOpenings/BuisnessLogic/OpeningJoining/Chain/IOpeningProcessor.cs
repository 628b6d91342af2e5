/*
 * Contract with one method that takes a subset plus the full pair list and returns a list.
 */
using System.Collections.Generic;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    public interface IOpeningProcessor
    {
        List<ElementPair> ProcessPairs(List<ElementPair> pairs, List<ElementPair> allPairs);
    }
}
