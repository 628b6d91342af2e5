// Stand-in for the host's API (Revit): the parts the family browser's commands call beyond the
// bulk — new subcategories, the shared parameter file (the host's tab-separated text format:
// "*GROUP", "GROUP<tab>id<tab>name", "*PARAM", "PARAM<tab>guid<tab>name<tab>datatype<tab>
// datacategory<tab>group id<tab>visible..." lines), shared family parameters and the project's
// parameter bindings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string SharedParametersFilename { get; set; } = "";

        /// <summary>The shared parameter file named by SharedParametersFilename; null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : DefinitionFile.Read(SharedParametersFilename);
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Categories
    {
        /// <summary>A subcategory of the parent; the name must be new among its subcategories.</summary>
        public Category NewSubcategory(Category parentCategory, string name)
        {
            if (parentCategory == null || string.IsNullOrWhiteSpace(name) || parentCategory.SubCategories.Contains(name))
                throw new ArgumentException("The subcategory name is empty or in use.");
            var subcategory = new Category(BuiltInCategory.INVALID, name, parentCategory) { Id = new ElementId(nextSubcategoryId++) };
            parentCategory.SubCategories.Insert(name, subcategory);
            return subcategory;
        }

        private static int nextSubcategoryId = 9000000;
    }

    public partial class Document
    {
        private BindingMap parameterBindings;

        public BindingMap ParameterBindings => parameterBindings ?? (parameterBindings = new BindingMap(this));
    }

    public partial class FamilyManager
    {
        /// <summary>A shared parameter from the shared parameter file.</summary>
        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            document.CheckModifiable();
            if (parameters.Any(p => p.Definition.Name == familyDefinition.Name || p.GUID == familyDefinition.GUID))
                throw new ArgumentException("A parameter named " + familyDefinition.Name + " exists already.");
            var definition = new Definition(familyDefinition.Name, StorageTypeFor(familyDefinition.ParameterType))
                { ParameterType = familyDefinition.ParameterType, ParameterGroup = parameterGroup, GUID = familyDefinition.GUID };
            var parameter = new FamilyParameter(definition, isInstance);
            parameters.Add(parameter);
            return parameter;
        }
    }

    public partial class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ParameterType type, Guid guid, DefinitionGroup group) : base(name, FamilyManager.StorageTypeFor(type))
        {
            ParameterType = type;
            GUID = guid;
            OwnerGroup = group;
        }

        public DefinitionGroup OwnerGroup { get; }
    }

    public partial class DefinitionGroup
    {
        internal readonly List<ExternalDefinition> definitions = new List<ExternalDefinition>();

        internal DefinitionGroup(string name) { Name = name; Definitions = new Definitions(this); }

        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public partial class DefinitionFile
    {
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

        public string Filename { get; private set; }
        public DefinitionGroups Groups { get; private set; }

        internal static DefinitionFile Read(string path)
        {
            var file = new DefinitionFile { Filename = path };
            file.Groups = new DefinitionGroups(file, file.groups);
            var byId = new Dictionary<string, DefinitionGroup>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f[0] == "GROUP" && f.Length >= 3)
                {
                    var group = new DefinitionGroup(f[2]) { File = file };
                    byId[f[1]] = group;
                    file.groups.Add(group);
                }
                else if (f[0] == "PARAM" && f.Length >= 6 && byId.TryGetValue(f[5], out DefinitionGroup owner))
                {
                    ParameterType type;
                    if (!Enum.TryParse(f[3].Replace("_", ""), true, out type)) type = ParameterType.Text;
                    owner.definitions.Add(new ExternalDefinition(f[2], type, new Guid(f[1]), owner));
                }
            }
            return file;
        }
    }

    public partial class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories; }

        public CategorySet Categories { get; set; }
    }

    public partial class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public partial class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>The project parameters: definitions bound to categories.</summary>
    public partial class BindingMap : System.Collections.IEnumerable
    {
        private readonly Document document;
        private readonly Dictionary<Definition, Binding> map = new Dictionary<Definition, Binding>();

        internal BindingMap(Document document) { this.document = document; }

        public int Size => map.Count;
        public bool Contains(Definition key) => map.Keys.Any(d => d.Name == key.Name);
        public Binding get_Item(Definition key) => map.FirstOrDefault(p => p.Key.Name == key.Name).Value;

        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            document.CheckModifiable();
            if (Contains(key)) return false;
            key.ParameterGroup = parameterGroup;
            map[key] = item;
            GiveBoundElementsParameter(key, item);
            return true;
        }

        public bool Insert(Definition key, Binding item) => Insert(key, item, BuiltInParameterGroup.PG_DATA);

        public System.Collections.IEnumerator GetEnumerator() => map.Keys.GetEnumerator();
    }
}
