/*
 * Collects the distinct categories of a set of elements, comparing them by category id.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.CollectionExtensions;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Utils
{
    public class CategoryUtils
    {
        public static IEnumerable<Category> GetCategories(IEnumerable<ElementAndDocInstance> elements)
        {
            if (elements.Any())
            {
                // An element without a category fails at c.Id.
                return elements.Select(x => x.E.Category).DistinctByExt(c => c.Id);
            }
            return new List<Category>();
        }
    }
}
