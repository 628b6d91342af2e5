using System.Collections.Generic;
using System.Linq;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// A level the browser tree may be organised by: a family field or a type parameter, and whether
    /// it is chosen.
    /// </summary>
    public class TreeViewConfigurationData
    {
        public string Name { get; set; }
        public bool IsTypeParameter { get; set; }
        public bool FilterFieldSelected { get; set; }
    }

    /// <summary>
    /// The browser tree's levels, kept in order in FamilyBrowserConfigurationSettings.xml.
    /// </summary>
    public static class TreeViewFamiliesConfigurationManager
    {
        /// <summary>The family fields the tree can be organised by.</summary>
        private static readonly string[] FamilyFields = { "Category", "FolderName", "Manufacturer", "HostType", "UnitType" };

        /// <summary>
        /// The saved levels in their order, then the family fields and the type parameters not saved.
        /// </summary>
        public static List<TreeViewConfigurationData> GetFieldsAndCombineWithTypeParameterNames(List<string> typeParameterNames)
        {
            var fields = ApplicationData.DeserializeXml(typeof(List<TreeViewConfigurationData>), SBGlobalConstants.File_FamilyBrowserConfigurationSettings, true) as List<TreeViewConfigurationData>
                         ?? new List<TreeViewConfigurationData>();
            fields.AddRange(FamilyFields.Where(f => fields.All(x => x.Name != f)).Select(f => new TreeViewConfigurationData { Name = f }));
            fields.AddRange((typeParameterNames ?? new List<string>()).Where(p => fields.All(x => x.Name != p))
                .Select(p => new TreeViewConfigurationData { Name = p, IsTypeParameter = true }));
            return fields;
        }

        public static void SerializeList(List<TreeViewConfigurationData> fields)
        {
            ApplicationData.SerializeXml(fields, SBGlobalConstants.File_FamilyBrowserConfigurationSettings);
        }
    }
}
