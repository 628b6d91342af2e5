using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering {
    /// <summary>
    /// Searches a library tree by the text of its nodes: a node whose text contains the criteria
    /// (any case) is kept whole, another node only with the branches that match. Empty criteria
    /// keep the tree as it is.
    /// </summary>
    public class FilterTreeSearcherFactory<T> : IFactory<ISearcher<FilterTree<T>>, string> {
        public ISearcher<FilterTree<T>> Construct(string criteria) {
            return string.IsNullOrWhiteSpace(criteria) ? (ISearcher<FilterTree<T>>)new EmptySearcher<FilterTree<T>>() : new TextSearcher(criteria);
        }

        private class TextSearcher : ISearcher<FilterTree<T>> {
            private readonly string _criteria;

            public TextSearcher(string criteria) {
                _criteria = criteria;
            }

            public IEnumerable<FilterTree<T>> Search(IEnumerable<FilterTree<T>> items) {
                return items?.Select(n => Prune(n, null)).Where(n => n != null).ToList();
            }

            private FilterTree<T> Prune(FilterTree<T> node, FilterTree<T> parent) {
                var copy = new FilterTree<T>(node.Filter) { Parent = parent };
                if ((node.Filter?.TextValue ?? "").IndexOf(_criteria, StringComparison.OrdinalIgnoreCase) >= 0) {
                    copy.Items.AddRange(node.Items);
                    copy.InnerFilters = node.InnerFilters;
                    return copy;
                }
                copy.InnerFilters = node.InnerFilters.Select(n => Prune(n, copy)).Where(n => n != null).ToList();
                if (copy.InnerFilters.Count == 0) {
                    return null;
                }
                copy.Items.AddRange(copy.InnerFilters.SelectMany(n => n.Items).Distinct());
                return copy;
            }
        }
    }
}
