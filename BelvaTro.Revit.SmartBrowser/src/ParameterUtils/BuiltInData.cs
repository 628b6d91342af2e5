/*
 * Describes one parameter in two forms: as Revit enumeration values (built-in parameter, parameter
 * type, group, display unit) and as plain strings for GUID, group, units and type, plus a shared
 * flag. The empty constructor leaves the group and built-in parameter at INVALID, the display unit
 * at DUT_UNDEFINED and the strings empty.
 */
using Autodesk.Revit.DB;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    public class BuiltInData
    {
        public BuiltInParameter BuiltInParam = BuiltInParameter.INVALID;
        public ParameterType BuiltInParameterType;
        public BuiltInParameterGroup BuiltInParamGroup = BuiltInParameterGroup.INVALID;
        public DisplayUnitType DisplayUnitTypeParameter = DisplayUnitType.DUT_UNDEFINED;

        public string Guid = string.Empty;
        public bool isShared;
        public string ParameterGroup = string.Empty;
        public string ParameterUnits = string.Empty;
        public string ParameterType = string.Empty;
        public BuiltInData()
        {
        }
        /// <summary>
        /// The group comes before the parameter type here, unlike the field order. Each argument is
        /// copied into its field unchanged, with no checks.
        /// </summary>
        public BuiltInData(BuiltInParameter builtInParam, BuiltInParameterGroup builtInParamGroup,
            ParameterType builtInParameterType, DisplayUnitType displayUnitTypeParameter, bool isShared, string guid, string parameterGroup, string parameterUnits,
            string parameterType)
        {
            BuiltInParam = builtInParam;
            BuiltInParameterType = builtInParameterType;
            BuiltInParamGroup = builtInParamGroup;
            DisplayUnitTypeParameter = displayUnitTypeParameter;
            this.isShared = isShared;
            Guid = guid;
            ParameterGroup = parameterGroup;
            ParameterUnits = parameterUnits;
            ParameterType = parameterType;
        }
    }
}
