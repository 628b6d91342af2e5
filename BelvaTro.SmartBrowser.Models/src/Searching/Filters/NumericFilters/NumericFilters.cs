using System;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.NumericFilters
{
    /// <summary>
    /// Equal within a millionth.
    /// </summary>
    public class EqualNumericSearchFilter : NumericSearchFilter
    {
        protected override bool Compare(double value, double criteria) => Math.Abs(value - criteria) < 1e-6;
    }

    public class GreaterThanSearchFilter : NumericSearchFilter
    {
        protected override bool Compare(double value, double criteria) => value > criteria;
    }

    public class LessThanSearchFilter : NumericSearchFilter
    {
        protected override bool Compare(double value, double criteria) => value < criteria;
    }
}
