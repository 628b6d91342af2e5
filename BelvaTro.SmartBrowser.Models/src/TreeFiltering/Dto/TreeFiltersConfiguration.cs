/*
 * Holds a list of TreeFilter entries that starts empty rather than null, so callers can add to it
 * at once.
 */
using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto {
    public class TreeFiltersConfiguration {
        public TreeFiltersConfiguration() { }

        public List<TreeFilter> TreeFilters { get; set; } = new List<TreeFilter>();
    }
}
