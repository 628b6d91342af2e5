using System.Linq;
using System.Collections.Generic;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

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
    }
}
