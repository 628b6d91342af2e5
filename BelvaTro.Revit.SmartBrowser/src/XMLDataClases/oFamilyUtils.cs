using System.Linq;
using System.Collections.Generic;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.ElementExtentions;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// Helpers over library families.
    /// </summary>
    public static partial class oFamilyUtils
    {
        /// <summary>
        /// Every type parameter of the families, each once (the first met).
        /// </summary>
        public static ParameterData[] ExtractAllTypeParameters(List<oFamily> families)
        {
            return families?.Where(f => f.Types != null).SelectMany(f => f.Types)
                            .Where(t => t.Parameters != null).SelectMany(t => t.Parameters)
                            .Distinct().ToArray() ?? new ParameterData[0];
        }

        /// <summary>
        /// Every parameter of the families' types (with withFamilyParameters also of the families
        /// themselves) by its column name (GUID for a shared one), with each family's or type's
        /// copy of it.
        /// </summary>
        public static void GetAllParameterNamesWithAllParameterDataForThem(List<oFamily> families, ref Dictionary<string, List<ParameterData>> parameters, bool withFamilyParameters)
        {
            if (parameters == null) parameters = new Dictionary<string, List<ParameterData>>();
            foreach (oFamily family in families ?? new List<oFamily>())
            {
                IEnumerable<ParameterData> all = (family.Types ?? new List<oType>()).Where(t => t.Parameters != null).SelectMany(t => t.Parameters);
                if (withFamilyParameters && family.FamilyParameters != null) all = all.Concat(family.FamilyParameters);
                foreach (ParameterData parameter in all)
                {
                    if (!parameters.ContainsKey(parameter.ParameterNameGuid)) parameters.Add(parameter.ParameterNameGuid, new List<ParameterData>());
                    parameters[parameter.ParameterNameGuid].Add(parameter);
                }
            }
        }

        /// <summary>
        /// The same parameters as columns: one description each, by column name, from its first copy.
        /// </summary>
        public static Dictionary<string, ParameterInfo> GetAllParameterAsParameterInfo(List<oFamily> families, bool withFamilyParameters)
        {
            Dictionary<string, List<ParameterData>> parameters = null;
            GetAllParameterNamesWithAllParameterDataForThem(families, ref parameters, withFamilyParameters);
            return parameters.ToDictionary(p => p.Key, p =>
            {
                ParameterInfo info = ParameterDataUtils.ConvertParameterDataToParameterInfo(new List<ParameterData> { p.Value[0] })[0];
                info.Name = p.Key;
                info.FamilyParam = p.Value[0].IsFamilyParameter;
                return info;
            });
        }
    }
}
