using Autodesk.Revit.DB;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// A material offered for a material parameter of the library's types (by name).
    /// </summary>
    public class MaterialInfo
    {
        public string Name { get; set; }
    }

    public static class MaterialInfoUtils
    {
        /// <summary>The material's entry; none for no material.</summary>
        public static MaterialInfo Create(Material material)
        {
            return material == null ? null : new MaterialInfo { Name = material.Name };
        }
    }
}
