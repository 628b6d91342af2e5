using System;

using Autodesk.Revit.DB;

using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.Filtering.Implementations.FilterCriteria
{
    /// <summary>
    /// An item meets the criteria when its value equals it, compared as the storage type holds
    /// values: numbers within 1e-9, text exactly, ids by value.
    /// </summary>
    public class EqualityCriterion<T, TSource> : ICriteriaComparer<T, TSource, object>
    {
        private readonly StorageType _storageType;

        private EqualityCriterion(StorageType storageType)
        {
            _storageType = storageType;
        }

        public static EqualityCriterion<T, TSource> CreateForStorageType(StorageType storageType) => new EqualityCriterion<T, TSource>(storageType);

        public bool MeetsCriteria(T item, IValueGeterAndSetter<T, TSource, object> valueProvider, object criteria)
        {
            var value = valueProvider.Provide(item);
            switch (_storageType)
            {
                case StorageType.Double:
                case StorageType.Integer:
                    return value != null && criteria != null
                        && Math.Abs(System.Convert.ToDouble(value) - System.Convert.ToDouble(criteria)) < 1e-9;
                case StorageType.String:
                    return string.Equals(value?.ToString() ?? string.Empty, criteria?.ToString() ?? string.Empty, StringComparison.Ordinal);
                default:
                    return Equals(value, criteria);
            }
        }
    }
}
