using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Jalvavel.Agent.Configuration;

namespace Ac.Products.Licence
{
    /// <summary>
    /// Licence questions about an installed package. Only the licensing runtime (Jalvavel.Agent) can
    /// answer yes; it is asked for the product that the package's assembly declares in its own
    /// Jalvavel.Agent.SpProduct (Name, Version) and Permutation205Cf.Identifiers (ShortCode) constants.
    /// </summary>
    public static class Manager
    {
        /// <summary>
        /// True only when the runtime holds a valid licence feature named by the component id. Without
        /// a product context, or when the runtime fails, the answer is no.
        /// </summary>
        public static bool CheckLicence(Package package, InstalledPackageBase installedPackage, string componentId)
        {
            try
            {
                Assembly assembly = installedPackage == null ? null : AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => !a.IsDynamic && string.Equals(Path.GetFullPath(a.Location), Path.GetFullPath(installedPackage.AssemblyPath), StringComparison.OrdinalIgnoreCase));
                string name = Constant(assembly, "Jalvavel.Agent.SpProduct", "Name");
                string version = Constant(assembly, "Jalvavel.Agent.SpProduct", "Version");
                string shortCode = Constant(assembly, "Jalvavel.Agent.Permutation205Cf.Identifiers", "ShortCode");
                if (name == null || version == null || shortCode == null)
                    return false;

                return AgentContext.For(shortCode, assembly).ProductContextFor(name, version).LocalFeatures.ValidContains(componentId);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the product, its version, the component and the given text; with showLicence also
        /// whether the component is licensed.
        /// </summary>
        public static void ShowAboutInfo(InstalledPackageBase installedPackage, Package package, string componentId, string message, bool showLicence)
        {
            Component component = package.Components.GetComponent(componentId);
            string text = package.DisplayName + " " + package.Definition.VersionMajor + "." + package.VersionMinor + "." + package.VersionBuild
                + Environment.NewLine + (component == null ? componentId : component.DisplayName)
                + Environment.NewLine + Environment.NewLine + message;
            if (showLicence)
                text += Environment.NewLine + Environment.NewLine + (CheckLicence(package, installedPackage, componentId) ? "Licensed" : "Not licensed");
            MessageBox.Show(text, package.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private static string Constant(Assembly assembly, string typeName, string fieldName)
        {
            Type type = assembly == null ? null : assembly.GetType(typeName);
            FieldInfo field = type == null ? null : type.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return field == null ? null : field.GetValue(null) as string;
        }
    }
}
