using Autodesk.Revit.DB;

using BraveNo.Common.ValueChecking.Implementations;
using BraveNo.Common.ValueChecking.Interfaces;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueConverter.Interfaces;
using BraveNo.Revit.UnitUtilities;

namespace BraveNo.CommonControls.Filtering.Implementations.FiltersBy
{
    /// <summary>
    /// Picks how a parameter's values are shown and checked in element filters.
    /// </summary>
    public static class ElementFilterByFactory
    {
        /// <summary>
        /// Numbers with units are shown in the document's display units; other values as they are.
        /// </summary>
        public static IValueConverter<object, object> GetValueConverterFromApi(Document doc, Parameter p)
        {
            if (p != null && p.StorageType == StorageType.Double && MyUnit.IsValidUnitType(p.Definition.UnitType))
            {
                return new FromApiValueConverter(doc, p.Definition.UnitType);
            }
            return new EmptyValueConverter();
        }

        /// <summary>
        /// Numbers are checked as numbers typed in display units, ids as integers; text is not
        /// checked.
        /// </summary>
        public static IValueCheckForObject GetValueChecker(Document doc, Parameter p)
        {
            switch (p?.StorageType)
            {
                case StorageType.Double:
                    return new DoubleStringValueChecker();
                case StorageType.ElementId:
                    return new InvalidIntValueChecker();
                default:
                    return new EmptyValueChecker();
            }
        }
    }
}
