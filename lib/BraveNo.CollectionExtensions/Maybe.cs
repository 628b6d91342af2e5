namespace BraveNo.CollectionExtensions
{
    /// <summary>
    /// A value that may be absent.
    /// </summary>
    public class Maybe<T>
    {
        private Maybe(bool hasValue, T value)
        {
            HasValue = hasValue;
            Value = value;
        }

        public bool HasValue { get; }

        public T Value { get; }

        public static Maybe<T> Some(T value) => new Maybe<T>(true, value);

        public static Maybe<T> None() => new Maybe<T>(false, default(T));
    }
}
