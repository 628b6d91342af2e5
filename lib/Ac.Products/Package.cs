// Ac.Products reads a product's description from the package file that each add-in ships beside its
// assembly, named "<assembly file name without extension>.package.xml":
//
//   <Package Id="D5D0B1A4-..." Name="CutOpening" DisplayName="Cut Opening"
//            VersionMajor="2021" VersionMinor="1" VersionBuild="7" Language="en">
//     <Parameter Key="RibbonTabName" Value="TOOLS 4 BIM" />
//     <Component Id="59854F65-..." Name="CutOpeningPro" DisplayName="Cut Opening Pro">
//       <Parameter Key="EHelpUrl" Value="http://..." />
//     </Component>
//   </Package>
//
// Package and Component take Id, Name and DisplayName; the package also takes the version parts
// (whole numbers, 0 when absent) and Language, the two-letter code of the language the product was
// installed in ("en" when absent). Parameters are key/value pairs; Parameters.GetValue(key) gives null
// for a key that is not there. Each component listed is installed in the folder of the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ac.Products
{
    public class Definition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int VersionMajor { get; set; }
    }

    public class Parameter
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class Parameters : List<Parameter>
    {
        public string GetValue(string key)
        {
            Parameter parameter = Find(x => x.Key == key);
            return parameter == null ? null : parameter.Value;
        }
    }

    public class Component
    {
        public Definition Definition { get; set; }
        public string DisplayName { get; set; }
        public Parameters Parameters { get; set; }
    }

    public class Components : List<Component>
    {
        public Component GetComponent(string id)
        {
            return Find(x => string.Equals(x.Definition.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class Package
    {
        public Definition Definition { get; set; }
        public string DisplayName { get; set; }
        public int VersionMinor { get; set; }
        public int VersionBuild { get; set; }
        public Parameters Parameters { get; set; }
        public Components Components { get; set; }
        internal string Language { get; set; }

        /// <summary>
        /// Reads the package file beside the calling assembly; null when the assembly ships none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Package Load()
        {
            return Load(Assembly.GetCallingAssembly().Location);
        }

        internal static Package Load(string assemblyPath)
        {
            string file = Path.Combine(Path.GetDirectoryName(assemblyPath), Path.GetFileNameWithoutExtension(assemblyPath) + ".package.xml");
            if (!File.Exists(file))
                return null;

            XElement root = XDocument.Load(file).Root;
            Package package = new Package
            {
                Definition = ReadDefinition(root),
                DisplayName = (string)root.Attribute("DisplayName"),
                VersionMinor = (int?)root.Attribute("VersionMinor") ?? 0,
                VersionBuild = (int?)root.Attribute("VersionBuild") ?? 0,
                Language = (string)root.Attribute("Language") ?? "en",
                Parameters = ReadParameters(root),
                Components = new Components(),
            };
            package.Components.AddRange(root.Elements("Component").Select(x => new Component
            {
                Definition = ReadDefinition(x),
                DisplayName = (string)x.Attribute("DisplayName"),
                Parameters = ReadParameters(x),
            }));
            return package;
        }

        private static Definition ReadDefinition(XElement element)
        {
            return new Definition
            {
                Id = (string)element.Attribute("Id"),
                Name = (string)element.Attribute("Name"),
                VersionMajor = (int?)element.Attribute("VersionMajor") ?? 0,
            };
        }

        private static Parameters ReadParameters(XElement element)
        {
            Parameters parameters = new Parameters();
            parameters.AddRange(element.Elements("Parameter").Select(x => new Parameter { Key = (string)x.Attribute("Key"), Value = (string)x.Attribute("Value") }));
            return parameters;
        }
    }
}
