/*
 * Collects the distinct categories used by elements across the given documents. Collect walks each
 * document lazily and yields the category of every element that has a valid category id. Provide
 * then removes repeats by category Id, so a category used by many elements or documents appears
 * once.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CollectionExtensions;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.BimCore.Services.CategoryProviders
{
    public class CategoriesByModelElementsProvider : IValueProvider<List<DocumentInfo>, IEnumerable<Category>>
    {
        public IEnumerable<Category> Provide(List<DocumentInfo> documentInfos)
        {
            return Collect(documentInfos).DistinctByExt(x => x.Id);
        }

        private IEnumerable<Category> Collect(List<DocumentInfo> documentInfos)
        {
            foreach (var docInfo in documentInfos)
            {
                // Entries with no Doc are skipped.
                if (docInfo.Doc != null)
                {
                    var elements = docInfo.Doc.GetAllElements();
                    // A document with no elements contributes nothing.
                    if (!elements.IsNullOrEmptyIList())
                    {
                        foreach (var e in elements)
                        {
                            // Null elements, elements without a category, and categories whose Id
                            // is InvalidElementId are skipped.
                            if (e?.Category != null && e.Category.Id != ElementId.InvalidElementId)
                            {
                                yield return e.Category;
                            }
                        }
                    }
                }
            }
        }
    }
}
