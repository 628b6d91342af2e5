// Stand-in for the host's API (Revit): what the openings add-in's shared parameters need beyond
// BrowserStart.cs — groups and definitions made in the shared parameter file (written back to it in
// the host's tab-separated format) and project parameter bindings giving the elements of the bound
// categories the parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The groups of a shared parameter file.</summary>
    public partial class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile file;
        private readonly List<DefinitionGroup> groups;

        internal DefinitionGroups(DefinitionFile file, List<DefinitionGroup> groups) { this.file = file; this.groups = groups; }

        public int Size => groups.Count;
        public DefinitionGroup get_Item(string name) => groups.FirstOrDefault(g => g.Name == name);

        /// <summary>A new group, written to the file.</summary>
        public DefinitionGroup Create(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || get_Item(name) != null)
                throw new ArgumentException("The group name is empty or in use.");
            var group = new DefinitionGroup(name) { File = file };
            groups.Add(group);
            file.Write();
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The definitions of a group of a shared parameter file.</summary>
    public partial class Definitions : IEnumerable<ExternalDefinition>
    {
        private readonly DefinitionGroup group;

        internal Definitions(DefinitionGroup group) { this.group = group; }

        public int Size => group.definitions.Count;
        public Definition get_Item(string name) => group.definitions.FirstOrDefault(d => d.Name == name);

        /// <summary>A new shared parameter in the group, written to the file.</summary>
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (string.IsNullOrWhiteSpace(options.Name) || get_Item(options.Name) != null)
                throw new ArgumentException("The parameter name is empty or in use.");
            var definition = new ExternalDefinition(options.Name, options.Type, options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID, group);
            group.definitions.Add(definition);
            group.File?.Write();
            return definition;
        }

        public IEnumerator<ExternalDefinition> GetEnumerator() => group.definitions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }

        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public Guid GUID { get; set; }
        public bool Visible { get; set; } = true;
    }

    public partial class DefinitionGroup
    {
        internal DefinitionFile File { get; set; }
    }

    public partial class DefinitionFile
    {
        /// <summary>Writes the groups and definitions back to the file.</summary>
        internal void Write()
        {
            var lines = new List<string> { "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
            var list = Groups.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                list[i].File = this;
                lines.Add("GROUP\t" + (i + 1) + "\t" + list[i].Name);
            }
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE");
            for (int i = 0; i < list.Count; i++)
                foreach (ExternalDefinition d in list[i].Definitions)
                    lines.Add("PARAM\t" + d.GUID + "\t" + d.Name + "\t" + d.ParameterType.ToString().ToUpperInvariant() + "\t\t" + (i + 1) + "\t1");
            System.IO.File.WriteAllLines(Filename, lines);
        }
    }

    public partial class BindingMap
    {
        /// <summary>Each element of a bound category gets the parameter (on instances or on types).</summary>
        private void GiveBoundElementsParameter(Definition key, Binding item)
        {
            if (!(item is ElementBinding binding) || binding.Categories == null) return;
            var categories = binding.Categories.Cast<Category>().Where(c => c != null).Select(c => c.Id.IntegerValue).ToList();
            foreach (Element element in new FilteredElementCollector(document).WherePasses(new ElementIsElementTypeFilter(item is InstanceBinding)))
            {
                if (element.Category == null || !categories.Contains(element.Category.Id.IntegerValue) || element.get_Parameter(key) != null) continue;
                var parameter = new Parameter(element, key);
                element.parameters.Add(parameter);
            }
        }
    }
}
