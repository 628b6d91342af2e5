/*
 * Builds a Revit filter that keeps elements in any of the given categories and, by default, only
 * elements that are not element types.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.BimCore.Services.ElementFilterProviders
{
    public class CategoryNotTypeElementsFilterProvider : IValueProvider<List<BuiltInCategory>, ElementFilter>
    {
        private readonly bool _inverted = true;

        public CategoryNotTypeElementsFilterProvider(bool elementIsType = false)
        {
            // ElementIsElementTypeFilter(true) inverts its match, so the default false keeps only
            // non-type elements, while passing true keeps only types.
            _inverted = !elementIsType;
        }

        public ElementFilter Provide(List<BuiltInCategory> categories)
        {
            var filter1 = new ElementIsElementTypeFilter(_inverted);
            var filter2 = new ElementMulticategoryFilter(categories);
            return new LogicalAndFilter(filter1, filter2);
        }
    }
}
