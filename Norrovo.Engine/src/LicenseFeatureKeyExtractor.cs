/*
 * Enumerates license entries from a store, pairing each group of entries with a filter delegate
 * from owner.jii. StoreEntryIterator is a resumable enumerator that moves through numbered states.
 * A store that is not a C2025_fensadex container yields exactly one pair. A container yields one
 * pair per child store and holds the child enumerator open between steps, disposing it when the
 * children run out, when an exception occurs or when the consumer disposes early. FilterClosure
 * adapts LicenseDataMatcher.rko into the Func<cB2025_fensadex, bool> shape used as the first tuple
 * item.
 */
using System;
using System.Diagnostics;

#pragma warning disable 1591

public partial class LicenseFeatureKeyExtractor {

    public object primary;

    public object secondary;

    public object context;

    public LicenseFeatureKeyExtractor()
    {
    }

    /// <summary>
    /// Calls are compiled away unless TRACE_LicenseFeatureKeyExtractor is defined where the calling
    /// code is built.
    /// </summary>
    [Conditional("TRACE_LicenseFeatureKeyExtractor")]
    public static void Trace(string message)
    {
    }

    public sealed class StoreEntryIterator : System.Collections.Generic.IEnumerable<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>>, System.IDisposable, System.Collections.IEnumerator
    {

        /// <summary>
        /// State values: -2 means a fresh enumerable not yet handed out; 0 means ready for the
        /// first MoveNext; -1 means running or finished; -3 means inside the child loop with an
        /// open child enumerator; 1 means paused after yielding a child pair; 2 means the single
        /// non-container pair has been yielded.
        /// </summary>
        private int state;

        private System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>> current;

        /// <summary>
        /// Recorded so GetEnumerator reuses this object only on the thread that created it.
        /// </summary>
        private int initialThreadId;
        public LicenseFeatureKeyExtractor owner;
        private object store;
        public object storeArgument;
        private y2025_fensadex context;
        [System.Diagnostics.DebuggerHidden]
        public StoreEntryIterator(int initialState)
        {
            state = initialState;
            initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
        /// <summary>
        /// Only states -3 and 1 hold an open child enumerator, so only those release it; the empty
        /// try with the work in finally ensures the release runs to completion.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose()
        {
            int currentState = state;
            if (currentState == -3 || currentState == 1) {
                try {
                } finally {
                    DisposeChildStores();
                }
            }
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            try {
                switch (state) {
                    case 0:
                        state = -1;
                        // context is read from the owner on the first step, not when the iterator
                        // is built; a context of another type throws InvalidCastException here.
                        context = (y2025_fensadex)owner.context;
                        var container = store as C2025_fensadex;
                        if (container == null) {
                            System.Collections.Generic.IEnumerable<LicenseEntry> entries;
                            // Stores of type i2025_fensadex read their entries through otx; other
                            // non-container stores use oty with false as its third argument.
                            if (store is i2025_fensadex) {
                                entries = ZS2025_fensadex.otx((x2025_fensadex)store, context);
                            } else {
                                entries = ZS2025_fensadex.oty((x2025_fensadex)store, context, false);
                            }
                            current = System.Tuple.Create<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>(owner.jii(store), entries);
                            // State 2 makes the next MoveNext return false, so a plain store
                            // produces exactly one pair.
                            state = 2;
                            return true;
                        }
                        childStores = container.EnumerateChildStores().GetEnumerator();
                        state = -3;
                        break;
                    // Resuming after a child pair moves back into the loop state so the next child
                    // is fetched.
                    case 1:
                        state = -3;
                        break;
                    case 2:
                        state = -1;
                        return false;
                    default:
                        return false;
                }
                // Example: a container with two children gives (jii(first), oty(first)), then
                // (jii(second), oty(second)), then false on the third call, which also disposes
                // the child enumerator.
                if (childStores.MoveNext()) {
                    var child = childStores.Current;
                    current = System.Tuple.Create<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>(owner.jii(child), ZS2025_fensadex.oty(child, context, false));
                    state = 1;
                    return true;
                }
                DisposeChildStores();
                childStores = null;
                return false;
            } catch {
                ((System.IDisposable)this).Dispose();
                throw;
            }
        }

        private void DisposeChildStores()
        {
            state = -1;
            if (childStores != null) {
                childStores.Dispose();
            }
        }

        System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>> System.Collections.Generic.IEnumerator<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get {
                return current;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset()
        {
            // Restarting is not supported; calling GetEnumerator again gives a fresh pass instead.
            throw new System.NotSupportedException();
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get {
                return current;
            }
        }
        private System.Collections.Generic.IEnumerator<x2025_fensadex> childStores;
        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>> System.Collections.Generic.IEnumerable<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>>.GetEnumerator()
        {
            LicenseFeatureKeyExtractor.StoreEntryIterator iterator;
            // The first GetEnumerator call on the creating thread reuses this object; any later or
            // cross-thread call gets a new iterator, so parallel passes never share state. Either
            // way store is copied from storeArgument, so a pass starts from the storeArgument
            // value current at that moment.
            if ((state == -2 && initialThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)) {
                state = 0;
                iterator = this;
            } else {
                iterator = new LicenseFeatureKeyExtractor.StoreEntryIterator(0);
                iterator.owner = owner;
            }
            iterator.store = storeArgument;
            return iterator;
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>>)this).GetEnumerator();
        }
    }

    public sealed class FilterClosure
    {
        public LicenseDataMatcher matcher;
        public object key;
        public FilterClosure()
        {
        }
        /// <summary>
        /// Binds the captured key so rko can be used wherever a one-argument filter over
        /// cB2025_fensadex is expected.
        /// </summary>
        public bool Matches(cB2025_fensadex licenseData)
        {
            return matcher.rko(licenseData, key);
        }
    }
}
