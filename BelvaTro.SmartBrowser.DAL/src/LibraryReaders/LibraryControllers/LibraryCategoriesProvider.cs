/*
 * Builds the set of distinct category name and id pairs used by a library's families, sorted by
 * name.
 */
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers
{
    public class LibraryCategoriesProvider : ILibraryCategoriesProvider
    {
        public async Task<HashSet<CategoryNameAndId>> CollectCategories(Families lib)
        {
            HashSet<CategoryNameAndId> categories = new HashSet<CategoryNameAndId>();
            try
            {
                // A null lib or a null Family list throws here, and the catch returns the still
                // empty set.
                foreach (var item in lib.Family)
                {
                    categories.Add(new CategoryNameAndId(item.Category, item.CategoryID));
                }
                // HashSet.Add has already dropped duplicates by CategoryNameAndId equality; the
                // set is rebuilt from the pairs ordered by Name with AlphanumComparatorFast.
                categories = new HashSet<CategoryNameAndId>(categories.OrderBy(x => x.Name, new AlphanumComparatorFast<string>(false)));
            }
            catch (Exception) { }
            return categories;
        }
    }
}
