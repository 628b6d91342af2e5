using System;

using Autodesk.Revit.DB;

using BraveNo.Common.ValueConverter.Interfaces;
using BraveNo.Revit.UnitUtilities;

namespace BraveNo.Common.ValueConverter.Implementations
{
    /// <summary>
    /// A value typed in the document's display units of one unit type, as the API's number
    /// (internal units); text that is no number passes unchanged.
    /// </summary>
    public class ToApiValueConverter : IValueConverter<object, object>
    {
        private readonly Document _doc;
        private readonly UnitType _unitType;

        public ToApiValueConverter(Document doc, UnitType unitType)
        {
            _doc = doc;
            _unitType = unitType;
        }

        public object Convert(object value)
        {
            if (value is double number)
            {
                return MyUnit.CovertToAPI(number, _doc, _unitType);
            }
            var result = false;
            var converted = MyUnit.ConvertToApiFromVisibleStringValue(value?.ToString(), _doc, _unitType, ref result);
            return result ? converted : value;
        }
    }

    /// <summary>
    /// An API number (internal units) as the text shown in the document's display units.
    /// </summary>
    public class FromApiValueConverter : IValueConverter<object, object>
    {
        private readonly Document _doc;
        private readonly UnitType _unitType;

        public FromApiValueConverter(Document doc, UnitType unitType)
        {
            _doc = doc;
            _unitType = unitType;
        }

        public object Convert(object value) =>
            value is double number ? MyUnit.ConvertFromApiToVisibleStringValue(number, _doc, _unitType) : value;
    }

    /// <summary>
    /// An element as its name; other values pass unchanged.
    /// </summary>
    public class ElementAsNameValueConverter : IValueConverter<object, object>
    {
        public virtual object Convert(object value) => value is Element element ? element.Name : value;
    }

    /// <summary>
    /// The element an id value names, as its name.
    /// </summary>
    public class ElementIdToElementNameConverter : ElementAsNameValueConverter
    {
    }

    /// <summary>
    /// The element an id value names, as the name of its type (a type as its own name).
    /// </summary>
    public class ElementIdToElementTypeNameConverter : IValueConverter<object, object>
    {
        public object Convert(object value)
        {
            if (!(value is Element element))
            {
                return value;
            }
            return element is ElementType ? element.Name : element.Document.GetElement(element.GetTypeId())?.Name;
        }
    }

    /// <summary>
    /// A yes/no value (0 or 1) as a bool.
    /// </summary>
    public class IntAsBoolValueConverter : IValueConverter<object, object>
    {
        public object Convert(object value) => value is int number ? number != 0 : value;
    }
}
