/*
 * Describes one Revit parameter as seen across elements: its name, its source, its storage and
 * unit data, and the strategy objects that read, write, check, convert and compare its values. The
 * indexer hands reads and writes to ParameterProvider. Group and IsShared are taken from the
 * sample Parameter P, with fallbacks. The checker, converter and comparer properties start as
 * empty implementations, so they are non-null until replaced.
 */
using BraveNo.BimCore.Enumerations;
using BraveNo.BimCore.Enums;
using BraveNo.Common.Filtering.Implementations.CriteriaComparers;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueChecking.Implementations;
using BraveNo.Common.ValueChecking.Interfaces;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueConverter.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Models.Parameters
{
    public class ParamInfo
    {
        public Parameter P { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Label built from Name and SourceName; for example, Name "Length" with Source TypeShared
        /// gives "Length : Type Shared".
        /// </summary>
        public string NameSource
        {
            get
            {
                return (Name + " : " + SourceName());
            }
        }
        /// <summary>
        /// Any Source value not listed here maps to "Unknown".
        /// </summary>
        private string SourceName()
        {
            switch (this.Source)
            {
                case ParameterSource.Instance: return "Instance";
                case ParameterSource.InstanceShared: return "Instance Shared";
                case ParameterSource.Type: return "Type";
                case ParameterSource.TypeShared: return "Type Shared";
                case ParameterSource.Family: return "Family";
                case ParameterSource.FamilyShared: return "Family Shared";
                default: return "Unknown";
            }
        }
        public string Guid { get; set; }
        public ParameterSource Source { get; set; }
        public BuiltInParameter BiP { get; set; }
        public StorageType ParamStorageType { get; set; } = StorageType.String;
        public ParameterType Type { get; set; }
        public DisplayGroupType DisplayGroup { get; set; } = DisplayGroupType.Column;
        public IValueGeterAndSetter<Element, Parameter, object> ParameterProvider { get; set; }
        /// <summary>
        /// If ParameterProvider is null, get returns null and set does nothing.
        /// </summary>
        public object this[Element e]
        {
            get { return ParameterProvider?.Provide(e); }
            set { ParameterProvider?.SetValue(e, value); }
        }
        public string Group
        {
            get
            {
                // A null P, or any exception while reading its definition's group label, falls
                // back to "Other".
                try
                {
                    if (P != null) return LabelUtils.GetLabelFor(P.Definition.ParameterGroup);
                }
                catch { }

                return "Other";
            }
        }
        public bool IsShared
        {
            get
            {
                // A null P, or an exception while reading IsShared, yields false.
                try
                {
                    if (P != null) return P.IsShared;
                }
                catch { }

                return false;
            }
        }
        /// <summary>
        /// UT, DUT and ParamStorageType are the inputs used to choose a key formatter when
        /// ParamInfos are turned into sorting keys.
        /// </summary>
        public UnitType UT { get; set; } = UnitType.UT_Undefined;
        public DisplayUnitType DUT { get; set; } = DisplayUnitType.DUT_UNDEFINED;
        public bool IsReadOnly { get; set; } = false;
        public IValueCheckForObject ValueChecker { get; set; } = new EmptyValueChecker();
        public IValueConverter<object, object> ValueConverterToApi { get; set; } = new EmptyValueConverter();
        public IValueConverter<object, object> ValueConverterFromApi { get; set; } = new EmptyValueConverter();
        public ICriteriaComparer<Element, Parameter, object> CriteriaComparer { get; set; } = new EmptyCriteriaComparer<Element, Parameter>();
    }
}
