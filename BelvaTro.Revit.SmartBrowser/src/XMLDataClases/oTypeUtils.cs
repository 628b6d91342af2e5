using System.Collections.Generic;
using System.Linq;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// Helpers over the types of a library family.
    /// </summary>
    public static class oTypeUtils
    {
        /// <summary>
        /// The parameters of all the types; with distinct each parameter once (the first met).
        /// </summary>
        public static List<ParameterData> GetAllParametersFromFamilyTypes(List<oType> types, bool distinct)
        {
            IEnumerable<ParameterData> parameters = types.Where(t => t.Parameters != null).SelectMany(t => t.Parameters);
            return (distinct ? parameters.Distinct() : parameters).ToList();
        }

        /// <summary>
        /// Appends " 1", " 2", … to the name until no type has it.
        /// </summary>
        public static void CorrectNameByAddingNumber(ref string name, List<oType> types)
        {
            string candidate = name;
            for (int i = 1; types.Any(t => t.Name == candidate); i++)
                candidate = name + " " + i;
            name = candidate;
        }
    }
}
