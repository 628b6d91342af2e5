using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.Revit.UnitUtilities;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Reads and writes element parameters; callable as statics or as extensions. Every lookup
    /// gives null for a null element or a missing parameter.
    /// </summary>
    public static class ParameterUtils
    {
        public static Parameter GetParameter(this Element element, string name)
        {
            if (element == null || string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            return element.LookupParameter(name);
        }

        public static Parameter GetParameter(this Element element, BuiltInParameter builtInParameter)
        {
            if (element == null || builtInParameter == BuiltInParameter.INVALID)
            {
                return null;
            }
            return element.get_Parameter(builtInParameter);
        }

        /// <summary>
        /// names holds one parameter name per language, separated by ';' (as "Depth;Tiefe"); the
        /// first name the element has wins.
        /// </summary>
        public static Parameter GetMultiLanguageParameter(this Element element, string names)
        {
            return GetMultiLanguageParameter(element, names, false);
        }

        /// <summary>
        /// As GetMultiLanguageParameter, taking shared parameters only.
        /// </summary>
        public static Parameter GetMultiLanguageSharedParameter(this Element element, string names)
        {
            return GetMultiLanguageParameter(element, names, true);
        }

        private static Parameter GetMultiLanguageParameter(Element element, string names, bool sharedOnly)
        {
            if (element == null || string.IsNullOrWhiteSpace(names))
            {
                return null;
            }
            foreach (var name in names.Split(';').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                var parameter = element.LookupParameter(name);
                if (parameter != null && (!sharedOnly || parameter.IsShared))
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// The number of the first of the per-language names the element has; 0 without.
        /// </summary>
        public static double GetMultiLanguageParameterValueAsDoubleNotNullable(this Element element, string names)
        {
            return GetParameterValueAsDoubleNotNullable(GetMultiLanguageParameter(element, names));
        }

        public static double GetParameterValueAsDoubleNotNullable(this Element element, BuiltInParameter builtInParameter)
        {
            return GetParameterValueAsDoubleNotNullable(GetParameter(element, builtInParameter));
        }

        /// <summary>
        /// The number of a parameter found for the element (of it or its type); 0 without.
        /// </summary>
        public static double GetParameterValueAsDoubleNotNullable(this Element element, Parameter parameter)
        {
            return GetParameterValueAsDoubleNotNullable(parameter);
        }

        /// <summary>
        /// The value in internal units; 0 for a null parameter or one that is not numeric.
        /// </summary>
        public static double GetParameterValueAsDoubleNotNullable(this Parameter parameter)
        {
            if (parameter == null)
            {
                return 0;
            }
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return parameter.AsDouble();
                case StorageType.Integer:
                    return parameter.AsInteger();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The value as the user sees it: the text of a string parameter, otherwise the formatted
        /// value; null when the parameter is missing.
        /// </summary>
        public static string GetParameterValueString(this Parameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }
            return parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
        }

        /// <summary>
        /// As GetParameterValueString, with an empty string for a missing parameter or value.
        /// </summary>
        public static string GetParameterValueAsStringNotNullable(this Parameter parameter)
        {
            return GetParameterValueString(parameter) ?? string.Empty;
        }

        public static string GetParameterValueString(this Element element, BuiltInParameter builtInParameter)
        {
            return GetParameterValueString(GetParameter(element, builtInParameter));
        }

        /// <summary>
        /// The stored value: a double, int, string or ElementId by storage type; null when the
        /// parameter is missing or has no value.
        /// </summary>
        public static object GetParameterValue(this Element element, BuiltInParameter builtInParameter)
        {
            return GetParameterValue(GetParameter(element, builtInParameter));
        }

        /// <summary>
        /// A yes/no parameter's value; false when the parameter is missing or not an integer.
        /// </summary>
        public static bool GetParameterValueAsBooleanNotNullable(this Element element, BuiltInParameter builtInParameter)
        {
            var parameter = GetParameter(element, builtInParameter);
            return parameter != null && parameter.StorageType == StorageType.Integer && parameter.AsInteger() != 0;
        }

        public static object GetParameterValue(this Parameter parameter)
        {
            if (parameter == null || !parameter.HasValue)
            {
                return null;
            }
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return parameter.AsDouble();
                case StorageType.Integer:
                    return parameter.AsInteger();
                case StorageType.String:
                    return parameter.AsString();
                case StorageType.ElementId:
                    return parameter.AsElementId();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets a number (internal units); an integer parameter takes it rounded. False when the
        /// parameter is missing, read-only or of another storage type.
        /// </summary>
        public static bool SetParameterValue(this Parameter parameter, double value)
        {
            if (parameter == null || parameter.IsReadOnly)
            {
                return false;
            }
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return parameter.Set(value);
                case StorageType.Integer:
                    return parameter.Set((int)Math.Round(value));
                default:
                    return false;
            }
        }

        public static bool SetParameterValue(this Parameter parameter, string value)
        {
            if (parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.String)
            {
                return false;
            }
            return parameter.Set(value);
        }

        public static bool SetParameterValue(this Parameter parameter, ElementId value)
        {
            if (parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.ElementId)
            {
                return false;
            }
            return parameter.Set(value);
        }

        public static bool SetParameterValue(this Element element, string name, double value)
        {
            return SetParameterValue(GetParameter(element, name), value);
        }

        public static bool SetParameterValue(this Element element, BuiltInParameter builtInParameter, double value)
        {
            return SetParameterValue(GetParameter(element, builtInParameter), value);
        }

        /// <summary>
        /// Sets a value typed by the user (as shown in a grid): numbers are read in the document's
        /// display units. False when it cannot be read or set.
        /// </summary>
        public static bool SetParameterValueNonApi(Document doc, Parameter parameter, object value)
        {
            if (parameter == null || parameter.IsReadOnly)
            {
                return false;
            }
            var text = value?.ToString() ?? string.Empty;
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    return parameter.Set(text);
                case StorageType.Integer:
                    return int.TryParse(text.Trim(), out var integer) && parameter.Set(integer);
                case StorageType.Double:
                    var result = false;
                    var number = MyUnit.ConvertToApiFromVisibleStringValue(text, doc, parameter.Definition.UnitType, ref result);
                    return result && parameter.Set(number);
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when text is a valid value for a parameter of this storage and unit type.
        /// </summary>
        public static bool ValidateValue(Document doc, bool isDouble, StorageType storageType, ParameterType parameterType, UnitType unitType, string text)
        {
            if (isDouble || storageType == StorageType.Double)
            {
                var result = false;
                MyUnit.ConvertToApiFromVisibleStringValue(text, doc, unitType, ref result);
                return result;
            }
            switch (storageType)
            {
                case StorageType.Integer:
                    if (parameterType == ParameterType.YesNo)
                    {
                        return text == "0" || text == "1";
                    }
                    return int.TryParse(text, out _);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The element's parameters of a group whose names start with prefix and that have a
        /// non-blank value.
        /// </summary>
        public static List<Parameter> GetParametersInGroupWhichStartWith(Element element, BuiltInParameterGroup group, string prefix)
        {
            var result = new List<Parameter>();
            if (element == null)
            {
                return result;
            }
            foreach (Parameter parameter in element.Parameters)
            {
                if (parameter.Definition.ParameterGroup == group
                    && parameter.Definition.Name.StartsWith(prefix, StringComparison.Ordinal)
                    && !string.IsNullOrWhiteSpace(GetParameterValueString(parameter)))
                {
                    result.Add(parameter);
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the values of source's parameters of a group whose names start with prefix to the
        /// writable parameters of the same name and storage type on target.
        /// </summary>
        public static void CopyParameterValues(Element source, Element target, BuiltInParameterGroup group, string prefix)
        {
            if (source == null || target == null)
            {
                return;
            }
            foreach (Parameter parameter in source.Parameters)
            {
                if (parameter.Definition.ParameterGroup != group || !parameter.Definition.Name.StartsWith(prefix, StringComparison.Ordinal))
                {
                    continue;
                }
                var targetParameter = target.LookupParameter(parameter.Definition.Name);
                if (targetParameter == null || targetParameter.IsReadOnly || targetParameter.StorageType != parameter.StorageType)
                {
                    continue;
                }
                switch (parameter.StorageType)
                {
                    case StorageType.Double:
                        targetParameter.Set(parameter.AsDouble());
                        break;
                    case StorageType.Integer:
                        targetParameter.Set(parameter.AsInteger());
                        break;
                    case StorageType.String:
                        targetParameter.Set(parameter.AsString() ?? string.Empty);
                        break;
                    case StorageType.ElementId:
                        targetParameter.Set(parameter.AsElementId());
                        break;
                }
            }
        }

        /// <summary>
        /// True when the parameter belongs to the element's type rather than to the element.
        /// </summary>
        public static bool IsTypeOf(this Parameter parameter, Element element)
        {
            return parameter?.Element != null && element != null && parameter.Element.Id == element.GetTypeId();
        }

        /// <summary>
        /// The built-in parameter an id stands for; INVALID for other ids.
        /// </summary>
        public static BuiltInParameter GetBuiltInParameter(this ElementId id)
        {
            if (id == null || id.IntegerValue >= 0 || !Enum.IsDefined(typeof(BuiltInParameter), id.IntegerValue))
            {
                return BuiltInParameter.INVALID;
            }
            return (BuiltInParameter)id.IntegerValue;
        }

        /// <summary>
        /// The built-in parameter a parameter is; INVALID for project, shared and family ones.
        /// </summary>
        public static BuiltInParameter GetBuiltInParameterEnum(this Parameter parameter)
        {
            return GetBuiltInParameter(parameter?.Id);
        }

        /// <summary>
        /// Every unit type the API knows.
        /// </summary>
        public static List<UnitType> GetUniyTypesList()
        {
            return Enum.GetValues(typeof(UnitType)).Cast<UnitType>().ToList();
        }

        /// <summary>
        /// Every parameter data type the API knows.
        /// </summary>
        public static List<ParameterType> GetParameterTypesList()
        {
            return Enum.GetValues(typeof(ParameterType)).Cast<ParameterType>().ToList();
        }
    }
}
