/*
 * Holds untyped state for resolving observables by key; ResolveClosure binds a key so the owner's
 * xfg can be called with no arguments.
 */
using System;

#pragma warning disable 1591

public partial class ObservableProvider
{
    public object primary;

    public object secondary;

    public ObservableProvider()
    {
    }
    public sealed class ResolveClosure
    {
        public ObservableProvider owner;
        public string key;
        public ResolveClosure()
        {
        }
        /// <summary>
        /// Matches the Func&lt;Tuple&lt;object, IObservable&lt;object&gt;&gt;&gt; shape; each call
        /// runs xfg again and caches nothing.
        /// </summary>
        public System.Tuple<object, System.IObservable<object>> Resolve()
        {
            return owner.xfg(key);
        }
    }
}
