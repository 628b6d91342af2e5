namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.TextFilters
{
    public class ContainsSearchFilter : TextSearchFilter
    {
        protected override bool Compare(string value, string criteria) => value.Contains(criteria);
    }

    public class BeginsWithSearchFilter : TextSearchFilter
    {
        protected override bool Compare(string value, string criteria) => value.StartsWith(criteria);
    }

    public class EndsWithSearchFilter : TextSearchFilter
    {
        protected override bool Compare(string value, string criteria) => value.EndsWith(criteria);
    }

    public class EqualTextSearchFilter : TextSearchFilter
    {
        protected override bool Compare(string value, string criteria) => value == criteria;
    }
}
