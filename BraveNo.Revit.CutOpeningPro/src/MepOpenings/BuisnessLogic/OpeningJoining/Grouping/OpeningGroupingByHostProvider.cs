/*
 * Groups openings by host GUID, ordered by key, and returns only the hosts carrying two or more
 * pairs, so a lone opening on a host is left out.
 */
using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.OpeningUtils;
using System.Linq;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Grouping
{
    public class OpeningGroupingByHostProvider : IValueProvider<List<ElementPair>, List<List<ElementPair>>>
    {

        public List<List<ElementPair>> Provide(List<ElementPair> openings)
        {
           
            var groupedElementPairsByHost = openings.GroupBy(op => op.HostElement.GUID).OrderBy(openingsByHostGroup => openingsByHostGroup.Key);
            if (groupedElementPairsByHost != null)
            {
                if (groupedElementPairsByHost.Any(x => x?.Count() > 1))
                {
                    return groupedElementPairsByHost.Where(x => x != null && x.Count() > 1).Select(x => x.ToList()).ToList();
                }
            }
            // Reached when no host has more than one pair; callers get null here, not an empty
            // list.
            return null;
        }
    }
}
