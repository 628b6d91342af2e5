using System.Collections.Generic;

using BraveNo.Common.Filtering.Impplementations;
using BraveNo.Common.Filtering.Interfaces;

namespace BraveNo.Common.Filtering.Implementations.FiltersBy
{
    /// <summary>
    /// A kind of filter offered for values (yes/no, numbers, text, ids …), with the kinds it
    /// groups.
    /// </summary>
    public abstract class FilterBy<T, TSource> : IFilterBy<T, TSource, object>
    {
        protected FilterBy(string name)
        {
            Name = name;
            Guid = GetType().Name;
        }

        public string Name { get; set; }

        public string Guid { get; set; }

        public string Description { get; set; }

        public List<IFilterBy<T, TSource, object>> AvailableFiltersByParamInfo { get; set; } = new List<IFilterBy<T, TSource, object>>();
    }

    public class CheckBoxFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public CheckBoxFilterBy(string name) : base(name)
        {
        }
    }

    public class IntFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public IntFilterBy(string name) : base(name)
        {
        }
    }

    public class DoubleFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public DoubleFilterBy(string name) : base(name)
        {
        }
    }

    public class TextFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public TextFilterBy(string name, bool caseSensitive) : base(name)
        {
            CaseSensitive = caseSensitive;
        }

        public bool CaseSensitive { get; set; }
    }

    public class ElementIdFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public ElementIdFilterBy(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// No filter.
    /// </summary>
    public class EmptyFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public EmptyFilterBy() : base(string.Empty)
        {
        }
    }

    /// <summary>
    /// Filters by several values of one parameter, offering the kinds in AvailableFiltersByParamInfo;
    /// at most GroupLimit values are listed.
    /// </summary>
    public class MultiValuesFilterBy<T, TSource> : FilterBy<T, TSource>
    {
        public MultiValuesFilterBy(string name) : base(name)
        {
        }

        public DocumentBasedFilteringVisitor Filterer { get; set; }

        public ICriteriaComparer<T, TSource, object> Criterion { get; set; }

        public int GroupLimit { get; set; }
    }
}
