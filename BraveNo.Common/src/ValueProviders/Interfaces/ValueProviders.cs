using System.Threading.Tasks;

namespace BraveNo.Common.ValueProviders.Interfaces
{
    /// <summary>
    /// Gives a value for an input.
    /// </summary>
    public interface IValueProvider<TIn, TOut>
    {
        TOut Provide(TIn item);
    }

    /// <summary>
    /// Gives a value without input.
    /// </summary>
    public interface IProvider<T>
    {
        T Provide();
    }

    public interface IProviderAsync<T>
    {
        Task<T> Provide();
    }

    /// <summary>
    /// Reads and writes a value of an item through the source that ParameterProvider gives for it.
    /// </summary>
    public interface IValueGeterAndSetter<TItem, TSource, TValue> : IValueProvider<TItem, TValue>
    {
        IValueProvider<TItem, TSource> ParameterProvider { get; set; }
        void SetValue(TItem item, TValue value);
    }
}
