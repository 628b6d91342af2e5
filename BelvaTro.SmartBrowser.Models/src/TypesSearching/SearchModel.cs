using System;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching
{
    /// <summary>
    /// One search: what is read from the families, how it is compared and with what. An inner
    /// search narrows it further and takes this search's criteria as its argument (e.g. a
    /// parameter name, whose values the inner search compares).
    /// </summary>
    public class SearchModel
    {
        public string SearchCriteria { get; set; }

        public FamilyValuesGetterFactory FamilyValueGetterFactory { get; set; }

        public SearchFilterFactory SearchFilterFactory { get; set; }

        public SearchModel InnerSearch { get; set; }
    }

    /// <summary>
    /// A comparison offered to the search, making its filter.
    /// </summary>
    public class SearchFilterFactory
    {
        [Flags]
        public enum FilterType
        {
            StringType = 1,
            NumericType = 2
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string Name { get; set; }

        public IFactory<ISearchFilter<object>, object> Factory { get; set; }

        /// <summary>
        /// The kinds of value the comparison applies to.
        /// </summary>
        public FilterType Type { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A value source offered to the search: what it reads from a family and from a type. The
    /// factories take the search's argument (used by SubGetter sources, e.g. a parameter name).
    /// </summary>
    public class FamilyValuesGetterFactory
    {
        public enum ValueGetterType
        {
            Getter,
            SubGetter
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string Name { get; set; }

        public IFactory<IManyFactory<object, oFamily>, object> FamilyValueGetterFactory { get; set; }

        /// <summary>
        /// Null where the source is of the family alone; then every type of a found family is kept.
        /// </summary>
        public IFactory<IManyFactory<object, oType>, object> TypeValueGetterFactory { get; set; }

        public ValueGetterType Type { get; set; } = ValueGetterType.Getter;

        /// <summary>
        /// The search that follows this one, if any.
        /// </summary>
        public SearchModel InnerSearch { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
