/*
 * A tree filter whose value and identity are one string. Blank input becomes Empty, and equality
 * and hashing use that text alone. A filter built from the real value "Empty" is therefore equal
 * to one built from a blank.
 */
using System;
using BraveNo.CollectionExtensions;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters {
    public class StringFilter<T> : ITreeFilter<T>, IEquatable<ITreeFilter<T>> {
        public StringFilter(string name) {
            // Mapping blanks to Empty keeps TextValue non-null, which GetHashCode relies on.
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

        /// <summary>
        /// This default GUID is shared by every instance and marks the filter kind.
        /// </summary>
        public string GUID { get; set; } = "78623825-8964-4FC6-88C4-37DA069DD1DA";

        public Maybe<ITreeFilter<T>> GetSuperFilter() {
            return Maybe<ITreeFilter<T>>.None();
        }

        public override string ToString() {
            return this.TextValue;
        }

        public override bool Equals(object obj) {
            return Equals(obj as ITreeFilter<T>);
        }

        /// <summary>
        /// Any ITreeFilter with the same text counts as equal, including filters of other kinds
        /// such as TypeNameFilter.
        /// </summary>
        public bool Equals(ITreeFilter<T> other) {
            return this.TextValue == other?.TextValue;
        }

        public override int GetHashCode() {
            return this.TextValue.GetHashCode();
        }
    }
}
