/*
 * A tree filter for one type name that also carries the searcher matching that name. Its identity
 * is the text alone: blank names become Empty, and equality and hashing ignore the searcher.
 */
using System;
using BraveNo.CollectionExtensions;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters {
    public class TypeNameFilter<T> : ITreeFilter<T>, IEquatable<ITreeFilter<T>> {
        public TypeNameFilter(string name, ISearcher<oType> typeSearcher) {
            // The searcher is kept for consumers that need to find matching types. It is not used
            // in any comparison.
            TypeSearcher = typeSearcher;
            // Blank names become Empty, so TextValue is never null and hashing cannot fail on it.
            this.FilterValue = string.IsNullOrWhiteSpace(name) ? "Empty" : name;
        }

        public string TextValue {
            get => ((string)this.FilterValue);
        }

        public object FilterValue {
            get ;
            private set ;
        }

        public ISearcher<oType> TypeSearcher { get; private set; }

        public string GUID { get; set; } = "9D642CD7-063C-4CD0-BC31-0AA56919D7D9";

        public Maybe<ITreeFilter<T>> GetSuperFilter() {
            return Maybe<ITreeFilter<T>>.None();
        }

        public override string ToString() {
            return this.TextValue;
        }

        public override bool Equals(object obj) {
            return Equals(obj as ITreeFilter<T>);
        }

        public bool Equals(ITreeFilter<T> other) {
            // Filters for the same type name taken from different families are equal, even though
            // each one holds its own searcher.
            return this.TextValue == other?.TextValue;
        }

        public override int GetHashCode() {
            return this.TextValue.GetHashCode();
        }
    }
}
