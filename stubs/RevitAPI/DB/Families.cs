// Stand-in for the host's API (Revit): families, family types and the family document's FamilyManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A family loaded in a project (it keeps its family document's model to edit it again).</summary>
    public partial class Family : Element
    {
        internal string familyModel;

        public Family(Document document) : base(document) { }

        /// <summary>The category of the family's instances.</summary>
        public BuiltInCategory FamilyBuiltInCategory { get; set; } = BuiltInCategory.OST_GenericModel;

        public Category FamilyCategory
        {
            get => Document.Settings.Categories.Find(FamilyBuiltInCategory);
            set => FamilyBuiltInCategory = value.BuiltInCategory;
        }

        public ElementId FamilyCategoryId => new ElementId(FamilyBuiltInCategory);
        public bool IsEditable { get; set; } = true;
        public bool IsInPlace => false;

        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.elements.Values.OfType<FamilySymbol>().Where(s => s.familyId == Id).Select(s => s.Id));

        public FamilySymbolSet Symbols => new FamilySymbolSet(GetFamilySymbolIds().Select(id => (FamilySymbol)Document.GetElement(id)));
    }

    public partial class FamilySymbol : ElementType
    {
        internal ElementId familyId = ElementId.InvalidElementId;

        public FamilySymbol(Document document) : base(document) { }

        public Family Family
        {
            get => Document.GetElement(familyId) as Family;
            set { familyId = value.Id; FamilyName = value.Name; }
        }

        public bool IsActive { get; set; }

        public void Activate()
        {
            Document.CheckModifiable();
            IsActive = true;
        }
    }

    public partial class FamilySymbolSet : System.Collections.IEnumerable
    {
        private readonly List<FamilySymbol> items;

        internal FamilySymbolSet(IEnumerable<FamilySymbol> symbols) { items = symbols.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public enum FamilySource
    {
        Project = 0,
        Family = 1,
    }

    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);
        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues);
    }

    public partial class FamilyParameter
    {
        internal FamilyParameter(Definition definition, bool isInstance) { Definition = definition; IsInstance = isInstance; }

        public Definition Definition { get; }
        public bool IsInstance { get; internal set; }
        public StorageType StorageType => Definition.StorageType;
        public bool IsShared => Definition.GUID != Guid.Empty;
        public Guid GUID => Definition.GUID;
        public string Formula { get; internal set; }
        public bool IsDeterminedByFormula => !string.IsNullOrEmpty(Formula);
        public bool IsReadOnly => false;
        public ElementId Id => Definition.BuiltInParameter != BuiltInParameter.INVALID ? new ElementId(Definition.BuiltInParameter) : Definition.ParameterElementId;
    }

    public partial class FamilyParameterSet : System.Collections.IEnumerable
    {
        private readonly List<FamilyParameter> items;

        internal FamilyParameterSet(IEnumerable<FamilyParameter> parameters) { items = parameters.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A type of the family document: a name and a value for each parameter.</summary>
    public partial class FamilyType
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        private readonly Document document;

        internal FamilyType(string name, Document document) { Name = name; this.document = document; }

        public string Name { get; internal set; }

        public bool HasValue(FamilyParameter parameter) => values.ContainsKey(parameter.Definition.Name) && values[parameter.Definition.Name] != null;
        public double? AsDouble(FamilyParameter parameter) => Value(parameter) is double d ? d : (double?)null;
        public int? AsInteger(FamilyParameter parameter) => Value(parameter) is int i ? i : (int?)null;
        public string AsString(FamilyParameter parameter) => Value(parameter) as string;
        public ElementId AsElementId(FamilyParameter parameter) => Value(parameter) as ElementId;

        public string AsValueString(FamilyParameter parameter) =>
            Value(parameter) is double d ? d.ToString("0.###", CultureInfo.InvariantCulture)
            : Value(parameter) is ElementId id ? document.GetElement(id)?.Name ?? id.ToString() : Value(parameter)?.ToString();

        private object Value(FamilyParameter parameter) => values.TryGetValue(parameter.Definition.Name, out object value) ? value : null;
    }

    public partial class FamilyTypeSet : System.Collections.IEnumerable
    {
        private readonly List<FamilyType> items;

        internal FamilyTypeSet(IEnumerable<FamilyType> types) { items = types.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The parameters and types of a family document; values are set on the current type.</summary>
    public partial class FamilyManager
    {
        internal List<FamilyParameter> parameters = new List<FamilyParameter>();
        internal List<FamilyType> types = new List<FamilyType>();
        internal FamilyType currentType;
        internal readonly Document document;

        internal FamilyManager(Document document) { this.document = document; }

        public FamilyParameterSet Parameters => new FamilyParameterSet(parameters);
        public IList<FamilyParameter> GetParameters() => parameters.ToList();
        public FamilyTypeSet Types => new FamilyTypeSet(types);

        public FamilyType CurrentType
        {
            get => currentType;
            set
            {
                if (!types.Contains(value)) throw new ArgumentException("The type is not a type of this family.");
                currentType = value;
            }
        }

        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyParameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.Definition.BuiltInParameter == parameterId);

        internal static StorageType StorageTypeFor(ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Text: case ParameterType.URL: case ParameterType.LoadClassification: return StorageType.String;
                case ParameterType.Integer: case ParameterType.YesNo: case ParameterType.NumberOfPoles: return StorageType.Integer;
                case ParameterType.Material: case ParameterType.FamilyType: return StorageType.ElementId;
                case ParameterType.Invalid: return StorageType.None;
                default: return StorageType.Double;
            }
        }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            document.CheckModifiable();
            if (get_Parameter(parameterName) != null) throw new ArgumentException("A parameter named " + parameterName + " exists already.");
            var definition = new Definition(parameterName, StorageTypeFor(parameterType)) { ParameterType = parameterType, ParameterGroup = parameterGroup };
            var parameter = new FamilyParameter(definition, isInstance);
            parameters.Add(parameter);
            return parameter;
        }

        public void RemoveParameter(FamilyParameter parameter)
        {
            document.CheckModifiable();
            parameters.Remove(parameter);
            foreach (FamilyType type in types) type.values.Remove(parameter.Definition.Name);
        }

        /// <summary>A new type with the current type's values; it becomes the current type.</summary>
        public FamilyType NewType(string typeName)
        {
            document.CheckModifiable();
            if (types.Any(t => t.Name == typeName)) throw new ArgumentException("A type named " + typeName + " exists already.");
            var type = new FamilyType(typeName, document);
            if (currentType != null) type.values = new Dictionary<string, object>(currentType.values);
            types.Add(type);
            currentType = type;
            return type;
        }

        public void RenameCurrentType(string typeName)
        {
            document.CheckModifiable();
            currentType.Name = typeName;
        }

        public void DeleteCurrentType()
        {
            document.CheckModifiable();
            types.Remove(currentType);
            currentType = types.FirstOrDefault();
        }

        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, value);
        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, value);
        public void Set(FamilyParameter familyParameter, int value) => SetValue(familyParameter, StorageType.Integer, value);
        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, StorageType.ElementId, value);

        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                throw new ArgumentException("The value is not a number.");
            SetValue(familyParameter, familyParameter.StorageType, familyParameter.StorageType == StorageType.Integer ? (object)(int)number : number);
        }

        public void SetFormula(FamilyParameter familyParameter, string formula)
        {
            document.CheckModifiable();
            familyParameter.Formula = formula;
        }

        private void SetValue(FamilyParameter parameter, StorageType storageType, object value)
        {
            document.CheckModifiable();
            if (currentType == null) throw new InvalidOperationException("The family has no current type.");
            if (parameter.StorageType != storageType) throw new ArgumentException("The parameter's storage type is " + parameter.StorageType + ".");
            if (parameter.IsDeterminedByFormula) throw new InvalidOperationException("The parameter's value is given by its formula.");
            currentType.values[parameter.Definition.Name] = value;
        }
    }

    public partial class Document
    {
        internal FamilyManager familyManager;

        /// <summary>The family document's manager (null in a project).</summary>
        public FamilyManager FamilyManager => IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null;

        /// <summary>The family that a family document defines.</summary>
        public Family OwnerFamily
        {
            get
            {
                if (!IsFamilyDocument) return null;
                return elements.Values.OfType<Family>().FirstOrDefault() ?? new Family(this) { Name = Title };
            }
        }

        /// <summary>A family document for the loaded family.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (loadedFamily.Document != this) throw new ArgumentException("The family is not in this document.");
            if (!loadedFamily.IsEditable || loadedFamily.familyModel == null) throw new ArgumentException("The family cannot be edited.");
            Document family = ModelFile.Read(Application, loadedFamily.familyModel, null);
            family.PathName = "";
            family.editedName = loadedFamily.Name;
            return family;
        }

        internal string editedName;

        public bool LoadFamily(string filename) => LoadFamily(filename, out Family _);

        /// <summary>Loads the family file; false when a family of that name is loaded already.</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            Document source = Application.OpenDocumentFile(filename);
            try { return LoadFrom(source, null, null, out family); }
            finally { source.Close(false); }
        }

        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            Document source = Application.OpenDocumentFile(filename);
            try { return LoadFrom(source, null, familyLoadOptions, out family); }
            finally { source.Close(false); }
        }

        /// <summary>Loads one type of the family file; false when that type is loaded already.</summary>
        public bool LoadFamilySymbol(string filename, string name, IFamilyLoadOptions familyLoadOptions, out FamilySymbol symbol)
        {
            Document source = Application.OpenDocumentFile(filename);
            try
            {
                bool loaded = LoadFrom(source, name, familyLoadOptions, out Family loadedFamily);
                Family family = loadedFamily ?? elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == source.FamilyName);
                symbol = family == null ? null : elements.Values.OfType<FamilySymbol>().FirstOrDefault(s => s.familyId == family.Id && s.Name == name);
                return loaded && symbol != null;
            }
            finally { source.Close(false); }
        }

        public bool LoadFamilySymbol(string filename, string name, out FamilySymbol symbol) => LoadFamilySymbol(filename, name, null, out symbol);

        private string FamilyName => editedName ?? Title;

        private bool LoadFrom(Document source, string onlyType, IFamilyLoadOptions options, out Family family)
        {
            CheckModifiable();
            if (!source.IsFamilyDocument || IsFamilyDocument && source == this) throw new ArgumentException("Not a family document.");
            string familyName = source.FamilyName;
            family = elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == familyName);
            bool overwrite = false;
            if (family != null)
            {
                ElementId familyId = family.Id;
                bool inUse = elements.Values.OfType<FamilyInstance>().Any(i => i.Symbol?.familyId == familyId);
                if (options == null || !options.OnFamilyFound(inUse, out overwrite))
                {
                    bool added = AddSymbols(family, source, onlyType, false);
                    if (!added) family = null;
                    return added;
                }
            }
            else family = new Family(this) { Name = source.FamilyName };
            family.FamilyBuiltInCategory = source.OwnerFamily.FamilyBuiltInCategory;
            family.familyModel = ModelFile.Write(source);
            AddSymbols(family, source, onlyType, overwrite);
            return true;
        }

        /// <summary>Adds a symbol for each family type missing (or updates all when overwriting).</summary>
        private bool AddSymbols(Family family, Document source, string onlyType, bool overwrite)
        {
            bool added = false;
            FamilyManager manager = source.FamilyManager;
            foreach (FamilyType type in manager.types.Where(t => onlyType == null || t.Name == onlyType))
            {
                FamilySymbol symbol = elements.Values.OfType<FamilySymbol>().FirstOrDefault(s => s.familyId == family.Id && s.Name == type.Name);
                if (symbol != null && !overwrite) continue;
                if (symbol == null)
                {
                    symbol = new FamilySymbol(this) { Name = type.Name, Family = family, BuiltInCategory = family.FamilyBuiltInCategory };
                    added = true;
                }
                symbol.parameters.Clear();
                foreach (FamilyParameter parameter in manager.parameters.Where(p => !p.IsInstance))
                {
                    type.values.TryGetValue(parameter.Definition.Name, out object value);
                    symbol.AddParameter(new Definition(parameter.Definition.Name, parameter.StorageType)
                    {
                        ParameterType = parameter.Definition.ParameterType, ParameterGroup = parameter.Definition.ParameterGroup,
                        BuiltInParameter = parameter.Definition.BuiltInParameter, GUID = parameter.Definition.GUID,
                    }, value);
                }
            }
            return added || overwrite;
        }
    }
}
