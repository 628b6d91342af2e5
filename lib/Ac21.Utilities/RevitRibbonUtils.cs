using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Windows;

namespace Ac21.Utilities
{
    /// <summary>
    /// Finds a tool's tabs and panels on the host's ribbon (AdWindows). Tab and panel names of a
    /// tool are kept as one text joined with ";;;".
    /// </summary>
    public static class RevitRibbonUtils
    {
        private const string Separator = ";;;";

        /// <summary>
        /// The tabs named in tabNames with the panels of them named in panelIds; without panel ids,
        /// the panels titled appShortName. Tabs with no such panel are left out.
        /// </summary>
        public static List<Tuple<RibbonTab, List<RibbonPanel>>> Find(string tabNames, string panelIds, string appShortName)
        {
            var tabs = Split(tabNames);
            var panels = Split(panelIds);
            var result = new List<Tuple<RibbonTab, List<RibbonPanel>>>();
            foreach (RibbonTab tab in ComponentManager.Ribbon.Tabs.Where(t => tabs.Contains(t.Id)))
            {
                var found = tab.Panels.Where(p => p.Source != null && (panels.Count > 0 ? panels.Contains(p.Source.Id)
                    : !string.IsNullOrWhiteSpace(appShortName) && p.Source.Title == appShortName)).ToList();
                if (found.Count > 0)
                    result.Add(Tuple.Create(tab, found));
            }
            return result;
        }

        /// <summary>
        /// Each tab's id with the ids of its panels.
        /// </summary>
        public static Dictionary<string, List<string>> CollectCurrentTabNamesAndPanelIds()
        {
            return ComponentManager.Ribbon.Tabs.ToDictionary(t => t.Id, t => t.Panels.Where(p => p.Source != null).Select(p => p.Source.Id).ToList());
        }

        /// <summary>
        /// The tabs and panels added since the snapshot: each tab with panels that were not in it.
        /// </summary>
        public static Dictionary<string, List<string>> CollectDifferenceTabNamesAndPanelIds(Dictionary<string, List<string>> before)
        {
            var difference = new Dictionary<string, List<string>>();
            foreach (var current in CollectCurrentTabNamesAndPanelIds())
            {
                var added = before.TryGetValue(current.Key, out List<string> old) ? current.Value.Except(old).ToList() : current.Value;
                if (added.Count > 0)
                    difference[current.Key] = added;
            }
            return difference;
        }

        private static List<string> Split(string names)
        {
            return (names ?? string.Empty).Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
