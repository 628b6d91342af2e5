using Autodesk.Revit.DB;

using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.ValueProviders.Implementations.ElementUniqueIds
{
    /// <summary>
    /// A key shared by elements of one category and family placed in one assembly and one model
    /// group: "category-family-assembly-group" (ids; -1 where there is none).
    /// </summary>
    public class ElementCategoryFamilyAssemblyGroupKeyProvider : IValueProvider<Element, string>
    {
        public string Provide(Element item)
        {
            if (item == null)
            {
                return null;
            }
            var family = (item.Document.GetElement(item.GetTypeId()) as FamilySymbol)?.Family;
            return string.Format("{0}-{1}-{2}-{3}",
                item.Category?.Id.IntegerValue ?? -1,
                family?.Id.IntegerValue ?? -1,
                item.AssemblyInstanceId.IntegerValue,
                item.GroupId.IntegerValue);
        }
    }
}
