using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Jalvavel.Agent.Configuration;

namespace BraveNo.Revit.Extentions.Licencing
{
    /// <summary>
    /// Runs a tool only under a valid licence. The product is the one the tool's assembly declares
    /// in its Jalvavel.Agent.SpProduct (Name, Version) and Permutation205Cf.Identifiers (ShortCode)
    /// constants; the licensing runtime answers for it.
    /// </summary>
    public static class LicencingManager
    {
        /// <summary>
        /// Runs the tool when the runtime holds a valid licence of the product; otherwise tells the
        /// user and does not run it.
        /// </summary>
        public static void LaunchProtectedTool(Action tool)
        {
            Assembly assembly = tool.Method.DeclaringType.Assembly;
            string product = Constant(assembly, "Jalvavel.Agent.SpProduct", "Name");
            string version = Constant(assembly, "Jalvavel.Agent.SpProduct", "Version");
            if (IsLicensed(assembly, product, version))
            {
                tool();
                return;
            }
            MessageBox.Show("No valid licence of " + (product ?? assembly.GetName().Name) + " " + version + " was found. Activate a licence to use this tool.",
                product ?? assembly.GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Any failure of the runtime counts as no licence.
        /// </summary>
        private static bool IsLicensed(Assembly assembly, string product, string version)
        {
            string shortCode = Constant(assembly, "Jalvavel.Agent.Permutation205Cf.Identifiers", "ShortCode");
            if (product == null || version == null || shortCode == null)
                return false;
            try
            {
                return AgentContext.For(shortCode, assembly).ProductContextFor(product, version).Licenses.Valid().Any();
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Constant(Assembly assembly, string typeName, string fieldName)
        {
            Type type = assembly.GetType(typeName);
            FieldInfo field = type == null ? null : type.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return field == null ? null : field.GetValue(null) as string;
        }
    }
}
