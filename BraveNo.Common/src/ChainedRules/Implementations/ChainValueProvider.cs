using System;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.ChainedRules.Implementations
{
    /// <summary>
    /// One link of a rule chain: when Predicate accepts the item, ValueProvider gives the value;
    /// otherwise the item is handed to NextValueProvider (default value at the end of the chain).
    /// </summary>
    public class ChainValueProvider<TIn, TOut> : IValueProvider<TIn, TOut>
    {
        public Func<TIn, bool> Predicate { get; set; }
        public IValueProvider<TIn, TOut> ValueProvider { get; set; }
        public IValueProvider<TIn, TOut> NextValueProvider { get; set; }

        public TOut Provide(TIn item)
        {
            if (Predicate != null && Predicate(item))
            {
                return ValueProvider.Provide(item);
            }

            return NextValueProvider != null ? NextValueProvider.Provide(item) : default(TOut);
        }
    }
}
