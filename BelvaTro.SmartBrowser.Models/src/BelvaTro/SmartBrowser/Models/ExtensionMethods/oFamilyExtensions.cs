using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.ExtensionMethods
{
    public static class oFamilyExtensions
    {
        /// <summary>
        /// Points each of the family's types back at the family.
        /// </summary>
        public static void AssignFamilyForTypes(this oFamily family)
        {
            family?.Types?.ForEach(t => t.Family = family);
        }
    }
}
