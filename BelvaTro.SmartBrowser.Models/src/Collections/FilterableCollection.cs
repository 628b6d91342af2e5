/*
 * Builds a tree of filters over a set of families and answers queries against it. Filter throws
 * away the current tree, runs each item through a chain made from the given factories, appends it
 * and then normalizes the tree. GetFiltered and enumeration read whichever tree was built last,
 * and before any Filter call they read the empty tree made in the constructor.
 */
using System.Collections.Generic;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using System.Collections;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Collections {
    public class FilterableCollection<T> : IEnumerable<FilterTree<T>> where T : oFamily {
        private FilterableTree<T> _filterableTree;

        public FilterableCollection() {
            this._filterableTree = new FilterableTree<T>();
        }

        public IEnumerable<ITreeFilter<T>> Filters { get { return this._filterableTree.GetFilters(); } }

        public void Filter(IEnumerable<T> items, IEnumerable<IFilterFactory<T>> filterFactories) {
            // A fresh tree on each call keeps items from an earlier Filter call out of the new
            // results.
            _filterableTree = new FilterableTree<T>();
            FilterFactoryChain<T> filterChain = new FilterFactoryChain<T>(filterFactories);
            foreach (T item in items) {
                _filterableTree.AddItemToTheEnd(item, filterChain);
            }

            // Normalization runs once, after every item has been added.
            _filterableTree.NormalizeTree();
        }

        /// <summary>
        /// Each filter set is applied on its own and the results are joined with no de-duplication,
        /// so an item that matches two sets appears twice.
        /// </summary>
        public IList<T> GetFiltered(IList<IEnumerable<ITreeFilter<T>>> filtersCollection) {
            List<T> result = new List<T>();
            foreach (IEnumerable<ITreeFilter<T>> filters in filtersCollection) {
                IList<T> filteredItems = _filterableTree.GetFilteredItems(filters);
                // Lists that the utility reports as empty are skipped.
                if (!CollectionUtils.IsEmptyIList(filteredItems))
                    result.AddRange(filteredItems);
            }
            return result;
        }

        public IList<T> GetFiltered(IEnumerable<ITreeFilter<T>> filters) {
            return this._filterableTree.GetFilteredItems(filters);
        }

        public IEnumerator<FilterTree<T>> GetEnumerator() {
            return this._filterableTree.GetFilterTree().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
