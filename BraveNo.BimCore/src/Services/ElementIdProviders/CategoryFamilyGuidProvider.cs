/*
 * Builds a key from an element's category id and the string value of ELEM_FAMILY_PARAM on the
 * element's type.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Services.ElementIdProviders
{
    public class CategoryFamilyGuidProvider : IValueProvider<Element, string>
    {
        public string Provide(Element item)
        {
            var fm = item?.Document.GetElement(item?.GetTypeId()).GetParameter(BuiltInParameter.ELEM_FAMILY_PARAM)
                .GetParameterValueAsStringNotNullable();

            // With category id 42 and family value "Door", the key is "42-Door".
            return $"{item?.Category?.Id.IntegerValue}-{fm}";
        }
    }
}
