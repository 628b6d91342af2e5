using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ac21.Utilities
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The first type of the assembly with the given simple name; null when there is none or
        /// the assembly's types can't be read.
        /// </summary>
        public static Type FindType(this Assembly assembly, string name)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.FirstOrDefault(t => t.Name == name);
        }
    }

    public static class AssemblyAttributeUtils
    {
        /// <summary>
        /// The dock assembly's version (AssemblyVersion).
        /// </summary>
        public static string AssemblyVersion => typeof(AssemblyAttributeUtils).Assembly.GetName().Version.ToString();
    }

    public static class InputOutputUtils
    {
        /// <summary>
        /// A new folder name under the temp folder (not created).
        /// </summary>
        public static string GetTemporaryPath()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }
    }
}
