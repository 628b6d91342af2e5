/*
 * Gathers the distinct parameters found across a library's families and adds two calculated
 * entries, one for family name and one for type name. It returns them ordered by Source, then by
 * ParameterName.
 */
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Models.Services.FilterByProviders;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers
{
    public class LibraryParametersProvider : ILibraryParametersProvider
    {
        /// <summary>
        /// Passes on the family list; a null lib becomes a null list, which the overload turns into
        /// an empty set.
        /// </summary>
        public async Task<HashSet<ParameterData>> CollectLibraryParameters(Families lib)
        {
            return await CollectLibraryParameters(lib?.Family);
        }

        public async Task<HashSet<ParameterData>> CollectLibraryParameters(List<oFamily> families)
        {
            HashSet<ParameterData> parameters = new HashSet<ParameterData>();
            try
            {
                foreach (var oneFamily in families)
                {
                    foreach (var familyParameter in oneFamily.FamilyParameters)
                    {
                        parameters.Add(familyParameter);
                    }

                    // Only the first type's parameters are read, so a parameter found only on
                    // later types is not collected.
                    if (!oneFamily.Types.IsNullOrEmptyIList())
                    {
                        var formParameters = oneFamily.Types.FirstOrDefault().Parameters;
                        foreach (var typeParameter in formParameters)
                        {
                            parameters.Add(typeParameter);
                        }
                    }
                }
                parameters.Add(AdditionalCalculatedParameterDataUtils.ConstructCalculatedFamilyNameParameterData());
                parameters.Add(AdditionalCalculatedParameterDataUtils.ConstructCalculatedTypeNameParameterData());
                // ParameterData equality has already removed duplicates; the set is rebuilt from
                // the entries ordered by Source, then by ParameterName with
                // AlphanumComparatorFast.
                parameters = new HashSet<ParameterData>(parameters
                    .OrderBy(x => x.Source)
                    .ThenBy(x => x.ParameterName, new AlphanumComparatorFast<string>(false)));
            }
            catch (Exception) { }
            return parameters;
        }
    }
}
