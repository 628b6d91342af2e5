using System;

using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.ValueProviders.Implementations
{
    /// <summary>
    /// Gives the item back unchanged.
    /// </summary>
    public class GenericEmptyValueProvider<T> : IValueProvider<T, T>
    {
        public T Provide(T item) => item;
    }

    /// <summary>
    /// Reads nothing (the value type's default) and writes nothing.
    /// </summary>
    public class EmptyValueProvider<TItem, TSource, TValue> : IValueGeterAndSetter<TItem, TSource, TValue>
    {
        public IValueProvider<TItem, TSource> ParameterProvider { get; set; }

        public TValue Provide(TItem item) => default(TValue);

        public void SetValue(TItem item, TValue value)
        {
        }
    }

    /// <summary>
    /// Rounds a double to the given number of decimals; other values pass unchanged.
    /// </summary>
    public class DoubleRoundingValueProvider : IValueProvider<object, object>
    {
        private readonly int _decimals;

        public DoubleRoundingValueProvider(int decimals)
        {
            _decimals = decimals;
        }

        public object Provide(object item) => item is double value ? Math.Round(value, _decimals) : item;
    }
}
