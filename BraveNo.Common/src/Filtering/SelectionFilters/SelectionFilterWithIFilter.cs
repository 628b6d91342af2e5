/*
 * Revit pick filter that accepts only whole elements that have a valid category, pass the wrapped
 * filter, and have a UniqueId not listed in AlreadySelectedGuids.
 */
using BraveNo.Common.Filtering.Interfaces;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Common.Filtering.SelectionFilters
{
    public class SelectionFilterWithIFilter : ISelectionFilter
    {
        private IFilter<Element> _filter;

        public List<string> AlreadySelectedGuids { get; set; } = new List<string>();
        public SelectionFilterWithIFilter(IFilter<Element> filter)
        {
            _filter = filter;
        }

        public bool AllowElement(Element elem)
        {
            try
            {
                // Any exception, including one from the wrapped filter, makes the element
                // unselectable.
                if (elem?.Category != null && elem.Category.Id != ElementId.InvalidElementId && AlreadySelectedGuids.All(x => x != elem.UniqueId))
                {
                    return _filter.Belongs(elem);
                }
            }
            catch
            { }

            return false;
        }

        /// <summary>
        /// Always false, so no references such as faces or edges can be picked.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
