/*
 * Adapts an element key provider to IBimElement: it passes the wrapped element to an
 * ElementCategoryFamilyAssemblyGroupKeyProvider and returns that key.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Common.ValueProviders.Implementations.ElementUniqueIds;
using BraveNo.ElementUtils;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Services.ElementIdProviders
{
    public class CategoryFamilyAssemblyGroupGuidProvider : IValueProvider<IBimElement, string>
    {
        private IValueProvider<Element, string> _keyProvider;

        public CategoryFamilyAssemblyGroupGuidProvider()
        {
            _keyProvider = new ElementCategoryFamilyAssemblyGroupKeyProvider();
        }

        public string Provide(IBimElement item)
        {
            // A null item forwards a null element rather than throwing here.
            return _keyProvider.Provide(item?.E);
        }        
    }
}
