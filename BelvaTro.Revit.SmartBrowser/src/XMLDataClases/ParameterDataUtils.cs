using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.ElementExtentions;
using BraveNo.Revit.UnitUtilities;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// Helpers over library parameters.
    /// </summary>
    public static class ParameterDataUtils
    {
        /// <summary>
        /// The parameters of the first family that every other family has too.
        /// </summary>
        public static List<ParameterData> CollectCommonParameters(Dictionary<string, List<ParameterData>> parametersByFamily)
        {
            List<List<ParameterData>> lists = parametersByFamily.Values.ToList();
            return lists[0].Where(p => lists.Skip(1).All(l => l.Contains(p))).ToList();
        }

        public static List<ParameterInfo> ConvertParameterDataToParameterInfo(List<ParameterData> parameters)
        {
            return parameters.Select(p => new ParameterInfo(p.ParameterName, p.BuiltInStorageType)
            {
                BuiltinParam = p.BuiltInParam,
                Instance = p.ParameterIsInstance,
                IsShared = p.isShared,
                IsReadOnly = p.isReadOnly,
                UnitType = p.UnitTypeByDisplayUnitType,
                DisplayUnitType = p.DisplayUnitTypeParameter,
            }).ToList();
        }

        /// <summary>
        /// The value as the project shows it: a length or other measured number is read and written again in
        /// the document's units; any other value as stored.
        /// </summary>
        public static string GetParameterValueStringByProject(ParameterData parameter, Document doc, bool appendUnits)
        {
            if (!parameter.ParameterIsDouble || parameter.UnitTypeByDisplayUnitType == UnitType.UT_Undefined || doc == null)
                return parameter.ParameterValue;
            bool read = false;
            double value = MyUnit.ConvertToApiFromVisibleStringValue(parameter.ParameterValue, doc, parameter.UnitTypeByDisplayUnitType, ref read);
            return read ? MyUnit.ConvertFromApiToVisibleStringValue(value, doc, parameter.UnitTypeByDisplayUnitType, appendUnits) : parameter.ParameterValue;
        }
    }
}
