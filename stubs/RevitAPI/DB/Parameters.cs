// Stand-in for the host's API (Revit): parameters and their definitions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A parameter's definition: a name, or a built-in parameter, or a shared GUID.</summary>
    public partial class Definition
    {
        public Definition(string name, StorageType storageType)
        {
            Name = name;
            StorageType = storageType;
            ParameterType = storageType == StorageType.String ? ParameterType.Text
                : storageType == StorageType.Integer ? ParameterType.Integer
                : storageType == StorageType.Double ? ParameterType.Number : ParameterType.Invalid;
        }

        public Definition(BuiltInParameter parameterId, StorageType storageType) : this(parameterId.ToString(), storageType)
        {
            BuiltInParameter = parameterId;
        }

        public string Name { get; set; }
        public BuiltInParameter BuiltInParameter { get; set; } = BuiltInParameter.INVALID;
        public StorageType StorageType { get; set; }
        public ParameterType ParameterType { get; set; }
        public UnitType UnitType { get; set; } = UnitType.UT_Undefined;
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;

        /// <summary>The shared parameter's GUID (empty when not shared).</summary>
        public Guid GUID { get; set; }

        /// <summary>The id of a project parameter's element (else InvalidElementId).</summary>
        public ElementId ParameterElementId { get; set; } = ElementId.InvalidElementId;
    }

    /// <summary>A stored value of an element, typed by its StorageType.</summary>
    public partial class Parameter
    {
        internal object value;

        internal Parameter(Element element, Definition definition)
        {
            Element = element;
            Definition = definition;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType => Definition.StorageType;
        public bool IsShared => Definition.GUID != Guid.Empty;
        public Guid GUID => IsShared ? Definition.GUID : throw new InvalidOperationException("The parameter is not shared.");
        public bool IsReadOnly { get; set; }
        public bool HasValue => value != null;
        public bool UserModifiable => !IsReadOnly;

        public ElementId Id => Definition.BuiltInParameter != BuiltInParameter.INVALID
            ? new ElementId(Definition.BuiltInParameter) : Definition.ParameterElementId;

        public DisplayUnitType DisplayUnitType => StorageType == StorageType.Double && Definition.UnitType == UnitType.UT_Length
            ? DisplayUnitType.DUT_DECIMAL_FEET : StorageType == StorageType.Double ? DisplayUnitType.DUT_GENERAL : DisplayUnitType.DUT_UNDEFINED;

        internal static StorageType StorageTypeOf(object value) =>
            value is double || value is float ? StorageType.Double
            : value is int || value is bool ? StorageType.Integer
            : value is ElementId ? StorageType.ElementId
            : value is string ? StorageType.String : StorageType.None;

        /// <summary>Stores a value converted to the parameter's storage type.</summary>
        internal void Store(object newValue)
        {
            switch (StorageType)
            {
                case StorageType.Double: value = newValue == null ? (object)null : Convert.ToDouble(newValue, CultureInfo.InvariantCulture); break;
                case StorageType.Integer: value = newValue == null ? (object)null : Convert.ToInt32(newValue, CultureInfo.InvariantCulture); break;
                case StorageType.String: value = newValue?.ToString(); break;
                case StorageType.ElementId: value = newValue is ElementId id ? id : newValue == null ? null : new ElementId(Convert.ToInt32(newValue)); break;
                default: value = newValue; break;
            }
        }

        public double AsDouble() => StorageType == StorageType.Double && value != null ? (double)value : 0;
        public int AsInteger() => StorageType == StorageType.Integer && value != null ? (int)value : 0;
        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public ElementId AsElementId() => StorageType == StorageType.ElementId && value != null ? (ElementId)value : ElementId.InvalidElementId;

        /// <summary>The value as the host shows it (numbers in invariant culture; element ids by element name).</summary>
        public string AsValueString()
        {
            if (value == null) return null;
            switch (StorageType)
            {
                case StorageType.Double: return ((double)value).ToString("0.###", CultureInfo.InvariantCulture);
                case StorageType.Integer:
                    return Definition.ParameterType == ParameterType.YesNo ? ((int)value != 0 ? "Yes" : "No") : value.ToString();
                case StorageType.ElementId: return Element.Document.GetElement((ElementId)value)?.Name ?? value.ToString();
                default: return value.ToString();
            }
        }

        public bool Set(double newValue) => SetValue(StorageType.Double, newValue);
        public bool Set(int newValue) => SetValue(StorageType.Integer, newValue);
        public bool Set(string newValue) => SetValue(StorageType.String, newValue);
        public bool Set(ElementId newValue) => SetValue(StorageType.ElementId, newValue);

        public bool SetValueString(string text)
        {
            if (StorageType != StorageType.Double && StorageType != StorageType.Integer) return false;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) return false;
            return SetValue(StorageType, number);
        }

        private bool SetValue(StorageType type, object newValue)
        {
            if (IsReadOnly) throw new InvalidOperationException("The parameter is read-only.");
            if (type != StorageType) return false;
            Element.Document.CheckModifiable();
            Store(newValue);
            Element.OnParameterChanged(this);
            return true;
        }

        /// <summary>Built-in parameters the host derives from the element itself (read-only here).</summary>
        internal static Parameter Computed(Element element, BuiltInParameter id)
        {
            object result;
            Element type = element.Document.GetElement(element.GetTypeId());
            switch (id)
            {
                case BuiltInParameter.ELEM_TYPE_PARAM:
                case BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM:
                case BuiltInParameter.SYMBOL_ID_PARAM: result = element.GetTypeId(); break;
                case BuiltInParameter.ELEM_FAMILY_PARAM:
                    result = (type as FamilySymbol)?.Family?.Id ?? (element as FamilySymbol)?.Family?.Id ?? ElementId.InvalidElementId; break;
                case BuiltInParameter.SYMBOL_NAME_PARAM: result = (element as ElementType)?.Name ?? type?.Name; break;
                case BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM:
                    var elementType = element as ElementType ?? type as ElementType;
                    result = elementType == null ? null : elementType.FamilyName + ": " + elementType.Name; break;
                case BuiltInParameter.INSTANCE_ELEVATION_PARAM when element.Location is LocationPoint point:
                    result = point.Point.Z - ((element.Document.GetElement(element.LevelId) as Level)?.Elevation ?? 0); break;
                case BuiltInParameter.RBS_ELEM_LENGTH_PARAM when element.Location is LocationCurve curve: result = curve.Curve.Length; break;
                default: return null;
            }
            if (result == null) return null;
            var parameter = new Parameter(element, new Definition(id, StorageTypeOf(result))) { IsReadOnly = true };
            parameter.Store(result);
            return parameter;
        }
    }

    public partial class ParameterSet : System.Collections.IEnumerable
    {
        private readonly List<Parameter> items;

        public ParameterSet() { items = new List<Parameter>(); }
        internal ParameterSet(IEnumerable<Parameter> parameters) { items = parameters.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Parameter parameter) { items.Add(parameter); return true; }
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
