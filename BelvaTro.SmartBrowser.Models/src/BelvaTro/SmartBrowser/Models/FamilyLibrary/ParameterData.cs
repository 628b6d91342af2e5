using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using BraveNo.BimCore.Enums;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// A family parameter as kept in the library: its definition and, in a type, its value.
    /// Parameters are the same when their names (or, for shared ones, GUIDs) are.
    /// </summary>
    public class ParameterData : IEquatable<ParameterData>
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public ParameterData()
        {
        }

        public ParameterData(string parameterName, string parameterValue, bool parameterIsInstance, bool parameterIsDouble)
        {
            ParameterName = parameterName;
            ParameterValue = parameterValue;
            ParameterIsInstance = parameterIsInstance;
            ParameterIsDouble = parameterIsDouble;
        }

        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
        /// <summary>
        /// A number value in the host's internal units, as a job sets it.
        /// </summary>
        public double ParameterApiValue { get; set; }
        public bool ParameterIsInstance { get; set; }
        public bool ParameterIsDouble { get; set; }
        public string Formula { get; set; }
        public bool IsDeterminedByFormula { get; set; }
        public string ParameterGUID { get; set; }
        public BuiltInParameter BuiltInParam { get; set; } = BuiltInParameter.INVALID;
        public StorageType BuiltInStorageType { get; set; }
        public ParameterType BuiltInParameterType { get; set; }
        public UnitType UnitTypeByDisplayUnitType { get; set; } = UnitType.UT_Undefined;
        public DisplayUnitType DisplayUnitTypeParameter { get; set; } = DisplayUnitType.DUT_UNDEFINED;
        public bool isShared { get; set; }
        public bool isReadOnly { get; set; }
        public bool IsFamilyParameter { get; set; }
        public ParameterSource Source { get; set; }
        public FamilyComparisionResult comparisionResult;
        public ParamInfoForModifyState parameterState;

        /// <summary>
        /// The column key: the GUID of a shared parameter, else its name.
        /// </summary>
        [XmlIgnore]
        public string ParameterNameGuid => isShared && !string.IsNullOrEmpty(ParameterGUID) ? ParameterGUID : ParameterName;

        [XmlIgnore]
        public string NameSource => ParameterName;

        [XmlIgnore]
        public string Guid => ParameterGUID;

        /// <summary>
        /// Reads a calculated value from a type instead of its stored parameter.
        /// </summary>
        [XmlIgnore]
        public Func<oType, object> ValueGetterSetter { get; set; }

        /// <summary>
        /// The value of this parameter in the type, or null where the type lacks it.
        /// </summary>
        public object this[oType type]
        {
            get
            {
                if (ValueGetterSetter != null)
                {
                    return ValueGetterSetter(type);
                }
                return type?.Parameters?.Find(p => Equals(p))?.ParameterValue;
            }
        }

        public override string ToString()
        {
            return ParameterName;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ParameterData);
        }

        /// <summary>
        /// The parameter the description names (by name).
        /// </summary>
        public bool isEqual(BraveNo.ElementExtentions.ParameterInfo info)
        {
            return info != null && ParameterName == info.Name;
        }

        public bool Equals(ParameterData other)
        {
            return other != null && ParameterNameGuid == other.ParameterNameGuid;
        }

        public override int GetHashCode()
        {
            return ParameterNameGuid?.GetHashCode() ?? 0;
        }
    }
}
