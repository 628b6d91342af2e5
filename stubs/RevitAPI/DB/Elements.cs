// Stand-in for the host's API (Revit): element ids, elements, categories and locations.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    /// <summary>An element id; two ids are equal when their values are.</summary>
    public partial class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInParameter parameterId) { IntegerValue = (int)parameterId; }
        public ElementId(BuiltInCategory categoryId) { IntegerValue = (int)categoryId; }

        public int IntegerValue { get; }

        public static ElementId InvalidElementId => new ElementId(-1);

        public int Compare(ElementId id) => IntegerValue.CompareTo(id.IntegerValue);
        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public bool Equals(ElementId other) => !(other is null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();

        public static bool operator ==(ElementId left, ElementId right) => left is null ? right is null : left.Equals(right);
        public static bool operator !=(ElementId left, ElementId right) => !(left == right);
        public static bool operator <(ElementId left, ElementId right) => left.IntegerValue < right.IntegerValue;
        public static bool operator >(ElementId left, ElementId right) => left.IntegerValue > right.IntegerValue;
    }

    /// <summary>
    /// An element of a document. The stand-in's elements are made with their class's constructor
    /// (which adds them to the document) and filled through the setters and AddParameter.
    /// </summary>
    public partial class Element : IDisposable
    {
        internal List<Parameter> parameters = new List<Parameter>();
        internal Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        internal List<GeometryObject> geometry = new List<GeometryObject>();
        internal BoundingBoxXYZ boundingBox;
        internal string name = "";

        public Element(Document document)
        {
            Document = document;
            Id = document.NextId();
            UniqueId = Guid.NewGuid().ToString() + "-" + Id.IntegerValue.ToString("x8");
            document.Add(this);
        }

        public Document Document { get; }
        public ElementId Id { get; internal set; }
        public string UniqueId { get; internal set; }
        public bool IsValidObject => Document.Contains(this);

        public virtual string Name
        {
            get => name;
            set { name = value; }
        }

        /// <summary>The element's category, set by its BuiltInCategory (INVALID for none).</summary>
        public BuiltInCategory BuiltInCategory { get; set; } = BuiltInCategory.INVALID;
        public Category Category => Document.Settings.Categories.Find(BuiltInCategory);

        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public virtual Location Location { get; set; }

        public ElementId GetTypeId() => TypeId;

        public ElementId ChangeTypeId(ElementId typeId)
        {
            Document.CheckModifiable();
            TypeId = typeId;
            return typeId;
        }

        public ParameterSet Parameters => new ParameterSet(AllParameters());
        public IList<Parameter> GetOrderedParameters() => AllParameters().ToList();
        public IList<Parameter> GetParameters(string name) => AllParameters().Where(p => p.Definition.Name == name).ToList();
        public Parameter LookupParameter(string name) => AllParameters().FirstOrDefault(p => p.Definition.Name == name);
        public Parameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid);
        public Parameter get_Parameter(Definition definition) => AllParameters().FirstOrDefault(p => p.Definition == definition || p.Definition.Name == definition.Name);
        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameters.FirstOrDefault(p => p.Definition.BuiltInParameter == parameterId) ?? Parameter.Computed(this, parameterId);

        private IEnumerable<Parameter> AllParameters() => parameters;

        /// <summary>Adds a stored parameter (building a document; no transaction needed).</summary>
        public Parameter AddParameter(Definition definition, object value)
        {
            var parameter = new Parameter(this, definition);
            parameter.Store(value);
            parameters.Add(parameter);
            return parameter;
        }

        public Parameter AddParameter(string name, object value) => AddParameter(new Definition(name, Parameter.StorageTypeOf(value)), value);

        public Parameter AddParameter(BuiltInParameter parameterId, object value) =>
            AddParameter(new Definition(parameterId, Parameter.StorageTypeOf(value)), value);

        /// <summary>The element's box: the one set, else the box around its geometry.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (boundingBox != null)
                return new BoundingBoxXYZ { Min = boundingBox.Min, Max = boundingBox.Max, Transform = new Transform(boundingBox.Transform) };
            Outline outline = null;
            foreach (Solid solid in geometry.OfType<Solid>())
            {
                Outline box = solid.Box.ToOutline();
                if (outline == null) outline = box;
                else { outline.AddPoint(box.MinimumPoint); outline.AddPoint(box.MaximumPoint); }
            }
            return outline == null ? null : new BoundingBoxXYZ { Min = outline.MinimumPoint, Max = outline.MaximumPoint };
        }

        public void set_BoundingBox(View view, BoundingBoxXYZ box) { boundingBox = box; }

        /// <summary>The element's geometry: box solids, faces, curves (AddGeometry adds to it).</summary>
        public IList<GeometryObject> GeometryObjects => geometry.AsReadOnly();

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference == null || reference.ElementId != Id) return null;
            return reference.Target;
        }

        public Entity GetEntity(Schema schema) =>
            entities.TryGetValue(schema.GUID, out Entity entity) ? entity.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            Document.CheckModifiable();
            entities[entity.SchemaGUID] = entity.Copy();
        }

        public bool DeleteEntity(Schema schema)
        {
            Document.CheckModifiable();
            return entities.Remove(schema.GUID);
        }

        public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();

        /// <summary>Moves or turns the element's location, box and geometry (transaction checked by callers).</summary>
        internal virtual void ApplyTransform(Transform transform)
        {
            Location?.Transform(transform);
            if (boundingBox != null)
                boundingBox.Transform = transform * boundingBox.Transform;
            for (int i = 0; i < geometry.Count; i++)
                geometry[i] = Geometry.Transformed(geometry[i], transform, this);
        }

        internal virtual void OnParameterChanged(Parameter parameter) { }

        public void Dispose() { }

        public static bool operator ==(Element left, Element right) => ReferenceEquals(left, right);
        public static bool operator !=(Element left, Element right) => !ReferenceEquals(left, right);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => Id.IntegerValue;
    }

    public partial class ElementType : Element
    {
        public ElementType(Document document) : base(document) { }

        public string FamilyName { get; set; } = "";

        /// <summary>A copy of this type under a new name.</summary>
        public ElementType Duplicate(string name)
        {
            Document.CheckModifiable();
            if (new FilteredElementCollector(Document).OfClass(GetType()).Any(e => e.Name == name && ((ElementType)e).FamilyName == FamilyName))
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The name is already in use.");
            var copy = (ElementType)Activator.CreateInstance(GetType(), Document);
            Snapshot.CopyInto(this, copy, skipIdentity: true);
            copy.Name = name;
            return copy;
        }
    }

    public partial class Category
    {
        private static readonly Dictionary<BuiltInCategory, string> names = new Dictionary<BuiltInCategory, string>
        {
            [BuiltInCategory.OST_Walls] = "Walls", [BuiltInCategory.OST_Windows] = "Windows", [BuiltInCategory.OST_Doors] = "Doors",
            [BuiltInCategory.OST_Floors] = "Floors", [BuiltInCategory.OST_Roofs] = "Roofs", [BuiltInCategory.OST_Ceilings] = "Ceilings",
            [BuiltInCategory.OST_GenericModel] = "Generic Models", [BuiltInCategory.OST_Materials] = "Materials",
            [BuiltInCategory.OST_StructuralFoundation] = "Structural Foundations", [BuiltInCategory.OST_StructuralFraming] = "Structural Framing",
            [BuiltInCategory.OST_StructuralColumns] = "Structural Columns", [BuiltInCategory.OST_DuctCurves] = "Ducts",
            [BuiltInCategory.OST_DuctAccessory] = "Duct Accessories", [BuiltInCategory.OST_FlexDuctCurves] = "Flex Ducts",
            [BuiltInCategory.OST_PipeCurves] = "Pipes", [BuiltInCategory.OST_PipeInsulations] = "Pipe Insulations",
            [BuiltInCategory.OST_DuctInsulations] = "Duct Insulations", [BuiltInCategory.OST_CableTray] = "Cable Trays",
            [BuiltInCategory.OST_Conduit] = "Conduits", [BuiltInCategory.OST_AnalyticalLinks] = "Analytical Links",
            [BuiltInCategory.OST_MechanicalEquipmentSet] = "Mechanical Equipment Sets", [BuiltInCategory.OST_PlanHighlightRegion] = "Plan Region",
        };

        internal Category(BuiltInCategory builtInCategory, string name, Category parent)
        {
            BuiltInCategory = builtInCategory;
            Id = new ElementId(builtInCategory);
            Name = name ?? (names.TryGetValue(builtInCategory, out string known) ? known : builtInCategory.ToString().Replace("OST_", ""));
            Parent = parent;
        }

        public ElementId Id { get; internal set; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory { get; }
        public Category Parent { get; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
        public bool AllowsBoundParameters => true;

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.Find(categoryId);
        public static Category GetCategory(Document document, ElementId categoryId) => document.Settings.Categories.Find((BuiltInCategory)categoryId.IntegerValue);
    }

    /// <summary>Categories by name.</summary>
    public partial class CategoryNameMap : System.Collections.IEnumerable
    {
        internal readonly SortedDictionary<string, Category> map = new SortedDictionary<string, Category>();

        public int Size => map.Count;
        public bool IsEmpty => map.Count == 0;
        public bool Contains(string key) => map.ContainsKey(key);
        public Category get_Item(string key) => map.TryGetValue(key, out Category category) ? category : null;
        public void Insert(string key, Category item) => map[key] = item;
        public System.Collections.IEnumerator GetEnumerator() => map.Values.GetEnumerator();
    }

    /// <summary>A document's categories: one per BuiltInCategory.</summary>
    public partial class Categories : CategoryNameMap
    {
        private readonly Dictionary<BuiltInCategory, Category> byId = new Dictionary<BuiltInCategory, Category>();

        internal Categories()
        {
            foreach (BuiltInCategory id in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (id == BuiltInCategory.INVALID || byId.ContainsKey(id)) continue;
                var category = new Category(id, null, null);
                byId[id] = category;
                map[category.Name] = category;
            }
        }

        internal Category Find(BuiltInCategory id) => byId.TryGetValue(id, out Category category) ? category : null;

        public Category get_Item(BuiltInCategory categoryId) => Find(categoryId);
        public new Category get_Item(string name) => base.get_Item(name);
    }

    public partial class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public abstract partial class Location
    {
        internal abstract void Transform(Transform transform);

        public bool Move(XYZ translation)
        {
            Transform(DB.Transform.CreateTranslation(translation));
            return true;
        }

        public bool Rotate(Line axis, double angle)
        {
            Transform(DB.Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
            return true;
        }
    }

    public partial class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }

        public XYZ Point { get; set; }

        /// <summary>Rotation about the Z axis.</summary>
        public double Rotation { get; set; }

        internal override void Transform(Transform transform)
        {
            Point = transform.OfPoint(Point);
            XYZ x = transform.OfVector(new XYZ(Math.Cos(Rotation), Math.Sin(Rotation), 0));
            if (Math.Abs(x.Z) < 1e-9) Rotation = Math.Atan2(x.Y, x.X);
        }
    }

    public partial class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }

        public Curve Curve { get; set; }

        internal override void Transform(Transform transform) { Curve = Curve.CreateTransformed(transform); }
    }

    /// <summary>Elements by value; the add-in's command argument.</summary>
    public partial class ElementSet : System.Collections.IEnumerable
    {
        private readonly List<Element> items = new List<Element>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(Element element) => items.Contains(element);

        public bool Insert(Element element)
        {
            if (items.Contains(element)) return false;
            items.Add(element);
            return true;
        }

        public bool Erase(Element element) => items.Remove(element);
        public void Clear() => items.Clear();
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class CategorySet : System.Collections.IEnumerable
    {
        private readonly List<Category> items = new List<Category>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(Category category) => items.Contains(category);

        public bool Insert(Category category)
        {
            if (items.Contains(category)) return false;
            items.Add(category);
            return true;
        }

        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementId, XYZ translation)
        {
            document.CheckModifiable();
            document.GetElement(elementId).ApplyTransform(Transform.CreateTranslation(translation));
        }

        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
        {
            document.CheckModifiable();
            document.GetElement(elementId).ApplyTransform(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
        }
    }
}
