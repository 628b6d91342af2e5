using System;
using System.Xml.Serialization;

using Autodesk.Revit.DB;

using BraveNo.ElementUtils;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// A parameter as a column of the add-ins' tables and as a saved setting: its name, built-in
    /// id, group, storage type and (as text) value. Serialisable.
    /// </summary>
    [Serializable]
    public class ParameterInfo : ParameterInfoBase
    {
        public ParameterInfo()
        {
        }

        public ParameterInfo(string name, StorageType storageType)
        {
            Name = name;
            StorageType = storageType;
        }

        /// <summary>
        /// The parameter's description; with readValue also its value as the user sees it.
        /// </summary>
        public ParameterInfo(Parameter parameter, bool readValue)
        {
            Name = parameter.Definition.Name;
            StorageType = parameter.StorageType;
            BuiltinParam = parameter.GetBuiltInParameterEnum();
            ParameterId = parameter.Id.IntegerValue;
            ParameterGroup = parameter.Definition.ParameterGroup;
            Group = LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup);
            IsReadOnly = parameter.IsReadOnly;
            IsShared = parameter.IsShared;
            Instance = !(parameter.Element is ElementType);
            UnitType = parameter.Definition.UnitType;
            if (StorageType == StorageType.Double)
            {
                DisplayUnitType = parameter.DisplayUnitType;
            }
            if (readValue)
            {
                Value = parameter.GetParameterValueString();
                ApiValueDouble = parameter.GetParameterValueAsDoubleNotNullable();
                ApiValue = GetApiValue(parameter);
            }
        }

        public StorageType StorageType { get; set; }

        public int ParameterId { get; set; } = -1;

        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;

        /// <summary>
        /// The label of the parameter group.
        /// </summary>
        public string Group { get; set; }

        public DisplayUnitType DisplayUnitType { get; set; } = DisplayUnitType.DUT_UNDEFINED;

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// A parameter of a family file itself (not of its types).
        /// </summary>
        public bool FamilyParam { get; set; }

        public bool IsShared { get; set; }

        /// <summary>
        /// An instance (not a type) parameter.
        /// </summary>
        public bool Instance { get; set; } = true;

        public UnitType UnitType { get; set; } = UnitType.UT_Undefined;

        /// <summary>
        /// A column of the add-in's own (no parameter of the element behind it).
        /// </summary>
        public bool Virtual { get; set; }

        /// <summary>
        /// The Mui key of the column's caption.
        /// </summary>
        public string mlCode { get; set; }

        /// <summary>
        /// The value as text (the user's units for numbers).
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// A number's value in internal units.
        /// </summary>
        public double ApiValueDouble { get; set; }

        /// <summary>
        /// The value as stored, as text: an element id's integer, an integer, a text, or a number in
        /// internal units (invariant culture).
        /// </summary>
        public string ApiValue { get; set; }

        /// <summary>
        /// A built-in parameter (negative ids).
        /// </summary>
        [XmlIgnore]
        public bool IsBuiltinParameter => BuiltinParam != BuiltInParameter.INVALID || ParameterId < -1;

        /// <summary>
        /// The parameter of the element this describes (built-in id first, then name); not saved.
        /// </summary>
        [XmlIgnore]
        public Parameter P { get; set; }

        /// <summary>
        /// Copies every member into target.
        /// </summary>
        public void ClonePi(ParameterInfo target)
        {
            target.Name = Name;
            target.StorageType = StorageType;
            target.ParameterId = ParameterId;
            target.BuiltinParam = BuiltinParam;
            target.ParameterGroup = ParameterGroup;
            target.Group = Group;
            target.DisplayUnitType = DisplayUnitType;
            target.IsReadOnly = IsReadOnly;
            target.IsShared = IsShared;
            target.Instance = Instance;
            target.UnitType = UnitType;
            target.Virtual = Virtual;
            target.mlCode = mlCode;
            target.Value = Value;
            target.ApiValueDouble = ApiValueDouble;
            target.P = P;
        }

        /// <summary>
        /// The same parameter: the same built-in id, else the same name and kind.
        /// </summary>
        public bool IsEqual(ParameterInfo other)
        {
            if (other == null) return false;
            if (BuiltinParam != BuiltInParameter.INVALID || other.BuiltinParam != BuiltInParameter.INVALID)
                return BuiltinParam == other.BuiltinParam;
            return Name == other.Name && Virtual == other.Virtual && IsShared == other.IsShared;
        }

        /// <summary>
        /// The column name: the built-in parameter's label, else the name.
        /// </summary>
        public static string GetParameterInfoName(ParameterInfo info)
        {
            if (info.BuiltinParam != BuiltInParameter.INVALID)
            {
                try
                {
                    return LabelUtils.GetLabelFor(info.BuiltinParam);
                }
                catch (Exception)
                {
                }
            }
            return info.Name;
        }

        private static string GetApiValue(Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.ElementId: return parameter.AsElementId().IntegerValue.ToString();
                case StorageType.Integer: return parameter.AsInteger().ToString();
                case StorageType.Double: return parameter.AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture);
                default: return parameter.AsString();
            }
        }

        /// <summary>
        /// The Mark column (ALL_MODEL_MARK, -1001203, text, identity data).
        /// </summary>
        public static ParameterInfo GetMarkParameterInfo()
        {
            var mark = (BuiltInParameter)(-1001203);
            return new ParameterInfo(LabelUtils.GetLabelFor(mark), StorageType.String)
            {
                BuiltinParam = mark,
                ParameterId = (int)mark,
                ParameterGroup = BuiltInParameterGroup.PG_IDENTITY_DATA,
                Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IDENTITY_DATA),
            };
        }
    }
}
