/*
 * Key provider that returns an empty string for every item, so all items share one key. Provide
 * never reads the split, letter-count or value-provider settings.
 */
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.Grouping
{
    public class EmptyGenericKeyProvider<T> : IKeyProvider<T>
    {
        public string Guid { get; set; } = "A0FBBDD0-DB04-478C-8C4D-F203681D0C67";
        public string Name { get; set; } = "none";
        public IValueProvider<T, object> KeyValueProvider { get; set; }
        public IValueProvider<object, object> KeyValueFormatter { get; set; }
        public string SplitValueCharacter { get; set; }
        public int TakeSplitMember { get; set; }
        public int NumberOfLetters { get; set; }

        public object Provide(T item)
        {
            return "";
        }
    }
}
