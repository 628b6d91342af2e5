/*
 * Pairs a filter's GUID string with its FilterSource. Outside code must supply both through the
 * public constructor, because the parameterless one is private.
 */
namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto {
    public class TreeFilter {
        private TreeFilter() { }
        public TreeFilter(string guid, FilterSource source) {
            GUID = guid;
            Source = source;
        }

        public string GUID { get; set; }

        public FilterSource Source { get; set; }
    }
}
