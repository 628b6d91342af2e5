/*
 * A tree filter over an integer whose identity is its display text. TextValue calls the name
 * function on every read, and both Equals and GetHashCode use that text. Two different ids that
 * map to the same name therefore count as one filter.
 */
using System;
using BraveNo.CollectionExtensions;

 namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters {
    public class IntegerFilter<T> : ITreeFilter<T>, IEquatable<ITreeFilter<T>> {
        private Func<int, string> _getName;
        public IntegerFilter(int value, Func<int, string> getName) {
            this.FilterValue = value;
            this._getName = getName;
        }

        public string TextValue {
            // The function runs again on every hash or equality check. The unbox cannot fail,
            // because FilterValue is only ever set from an int.
            get => _getName((int)this.FilterValue);
        }

        public object FilterValue {
            get ;
            private set ;
        }

        public Searching.ISearcher<Models.FamilyLibrary.oType> TypeSearcher { get; private set; }

        /// <summary>
        /// Every instance starts with the same GUID, so it marks the filter kind rather than a
        /// particular value.
        /// </summary>
        public string GUID { get; set; } = "19431BFE-3954-420C-9526-4FA1418E4ED4";

        public Maybe<ITreeFilter<T>> GetSuperFilter() {
            // Always returns no parent filter.
            return Maybe<ITreeFilter<T>>.None();
        }

        public override string ToString() {
            return this.TextValue;
        }

        public override bool Equals(object obj) {
            return Equals(obj as ITreeFilter<T>);
        }

        public bool Equals(ITreeFilter<T> other) {
            // Only the text is compared, so this filter can equal a StringFilter with the same
            // text.
            return this.TextValue == other?.TextValue;
        }

        public override int GetHashCode() {
            return this.TextValue.GetHashCode();
        }
    }
}
