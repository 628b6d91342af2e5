using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ac.Products
{
    /// <summary>
    /// A package as installed on this machine: the language it was installed in and its components.
    /// </summary>
    public class InstalledPackageBase
    {
        public string Id { get; set; }
        public string Language { get; set; }
        public InstalledComponents InstalledComponents { get; set; }
        internal string AssemblyPath { get; set; }
    }

    public class InstalledComponent
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// The folder the component's program is installed in.
        /// </summary>
        public string ProgramLocation { get; set; }
    }

    public class InstalledComponents : List<InstalledComponent>
    {
        public InstalledComponent GetInstalledComponent(string id)
        {
            return Find(x => string.Equals(x.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class InstalledPackageAnalizer
    {
        /// <summary>
        /// The installed copy of the package that the given assembly belongs to: null when the
        /// package file beside the assembly is missing or describes another package.
        /// </summary>
        public static InstalledPackageBase GetInstalledPackage(Package package, string assemblyPath)
        {
            Package installed = Package.Load(assemblyPath);
            if (package == null || installed == null || !string.Equals(installed.Definition.Id, package.Definition.Id, StringComparison.OrdinalIgnoreCase))
                return null;

            string folder = Path.GetDirectoryName(assemblyPath);
            InstalledComponents components = new InstalledComponents();
            components.AddRange(installed.Components.Select(x => new InstalledComponent { Id = x.Definition.Id, DisplayName = x.DisplayName, ProgramLocation = folder }));
            return new InstalledPackageBase { Id = installed.Definition.Id, Language = installed.Language, InstalledComponents = components, AssemblyPath = assemblyPath };
        }
    }
}
