// Stand-in for the host's API (Revit): the stand-in's model file, and opening, saving and closing documents.
//
// Model file format (any extension: .rvt and .rfa alike). One XML document:
//
//   <model kind="project|family" nextId="2000" units="IMPERIAL|METRIC" version="2021">   version: the host's that saved it last
//     <element class="Wall" id="1001" uniqueId="..." name="..." category="OST_Walls" type="1000" level="900">
//       <parameter name="Mark" storage="String" value="A1" />            a stored parameter; optional attributes:
//           builtIn="GENERIC_WIDTH" guid="<shared parameter GUID>" readOnly="true"
//           parameterType="Length" unitType="UT_Length" group="PG_GEOMETRY"
//       <property name="Elevation" value="3.5" />                       a settable property of the element's class:
//           numbers, text, true/false, enum member names, element ids (of ElementId or element properties), points "x y z"
//       <location><point x="0" y="0" z="0" rotation="0" /></location>   or <line x0= y0= z0= x1= y1= z1= />,
//           <arc cx= cy= cz= radius= xx= xy= xz= yx= yy= yz= start= end= />, <spline><p x= y= z= />...</spline>
//       <box minX= minY= minZ= maxX= maxY= maxZ= [transform="ox oy oz xx xy xz yx yy yz zx zy zz"] />   the bounding box
//       <solid ...same attributes as box... />                            a box solid of the element's geometry
//       <hostFace element="1001" face="2" />                              a family instance's host face: the host (in this model)
//           and the face's index among its box solids' faces
//       <entity schema="<GUID>" schemaName="..."><field name="Data" type="System.String">text</field></entity>
//       <family><model kind="family">...</model></family>              a loaded family's own model (Family elements)
//     </element>
//     <subcategory category="OST_Doors" name="Panel" />                 a subcategory made in the document
//     <familyParameter name="Width" storage="Double" parameterType="Length" group="PG_GEOMETRY" instance="false" formula="" />
//     <familyType name="600 x 600" current="true"><value parameter="Width" value="1.9685" /></familyType>
//   </model>
//
// "class" is the element class's name under Autodesk.Revit.DB (e.g. Wall, FamilyInstance, Mechanical.Duct,
// ExtensibleStorage.DataStorage). Lengths are in feet, angles in radians; numbers use the invariant culture.
// Only box solids are kept of an element's geometry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    internal static partial class ModelFile
    {
        private const string Namespace = "Autodesk.Revit.DB.";
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        internal static Document Open(Application application, string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("The model file does not exist.", path);
            return Read(application, File.ReadAllText(path), Path.GetFullPath(path));
        }

        internal static Document Read(Application application, string text, string path)
        {
            XElement root = XDocument.Parse(text).Root;
            var document = new Document(application, path, (string)root.Attribute("kind") == "family");
            if (root.Attribute("units") != null) document.DisplayUnitSystem = (DisplayUnit)Enum.Parse(typeof(DisplayUnit), (string)root.Attribute("units"));
            var read = new List<Tuple<Element, XElement>>();
            foreach (XElement node in root.Elements("element"))
            {
                Type type = typeof(Element).Assembly.GetType(Namespace + (string)node.Attribute("class"))
                    ?? throw new InvalidDataException("Unknown element class " + (string)node.Attribute("class") + ".");
                var element = (Element)Activator.CreateInstance(type, document);
                document.Renumber(element, (int)node.Attribute("id"));
                read.Add(Tuple.Create(element, node));
            }
            foreach (var pair in read) ReadElement(pair.Item1, pair.Item2);
            foreach (var pair in read) ReadProperties(pair.Item1, pair.Item2);
            foreach (XElement s in root.Elements("subcategory"))
                document.Settings.Categories.NewSubcategory(document.Settings.Categories.Find(ParseEnum<BuiltInCategory>((string)s.Attribute("category"))), (string)s.Attribute("name"));
            if (document.IsFamilyDocument) ReadFamily(document.FamilyManager, root);
            document.nextId = Math.Max(document.nextId, (int?)root.Attribute("nextId") ?? 0);
            document.IsModified = false;
            return document;
        }

        private static void ReadElement(Element element, XElement node)
        {
            element.UniqueId = (string)node.Attribute("uniqueId") ?? element.UniqueId;
            element.name = (string)node.Attribute("name") ?? "";
            if (node.Attribute("category") != null) element.BuiltInCategory = ParseEnum<BuiltInCategory>((string)node.Attribute("category"));
            if (node.Attribute("type") != null) element.TypeId = new ElementId((int)node.Attribute("type"));
            if (node.Attribute("level") != null) element.LevelId = new ElementId((int)node.Attribute("level"));
            foreach (XElement p in node.Elements("parameter"))
            {
                var storage = ParseEnum<StorageType>((string)p.Attribute("storage"));
                var definition = new Definition((string)p.Attribute("name"), storage);
                if (p.Attribute("builtIn") != null) definition.BuiltInParameter = ParseEnum<BuiltInParameter>((string)p.Attribute("builtIn"));
                if (p.Attribute("guid") != null) definition.GUID = new Guid((string)p.Attribute("guid"));
                if (p.Attribute("parameterType") != null) definition.ParameterType = ParseEnum<ParameterType>((string)p.Attribute("parameterType"));
                if (p.Attribute("unitType") != null) definition.UnitType = ParseEnum<UnitType>((string)p.Attribute("unitType"));
                if (p.Attribute("group") != null) definition.ParameterGroup = ParseEnum<BuiltInParameterGroup>((string)p.Attribute("group"));
                Parameter parameter = element.AddParameter(definition, (string)p.Attribute("value"));
                parameter.IsReadOnly = (bool?)p.Attribute("readOnly") ?? false;
            }
            XElement location = node.Element("location")?.Elements().FirstOrDefault();
            if (location != null) element.Location = ReadLocation(location);
            if (node.Element("box") != null) element.boundingBox = ReadBox(node.Element("box"));
            foreach (XElement solid in node.Elements("solid")) element.AddGeometry(Solid.CreateBox(ReadBox(solid)));
            foreach (XElement e in node.Elements("entity"))
            {
                var guid = new Guid((string)e.Attribute("schema"));
                Schema schema = Schema.Lookup(guid) ?? Schema.Register(ReadSchema(guid, e));
                var entity = new Entity(schema);
                foreach (XElement field in e.Elements("field"))
                    entity.values[(string)field.Attribute("name")] = ParseValue(TypeOf((string)field.Attribute("type")), field.Value, element.Document);
                element.entities[guid] = entity;
            }
            if (element is Family family && node.Element("family") != null)
                family.familyModel = node.Element("family").Elements().First().ToString();
        }

        /// <summary>Class properties, once every element has its name (they may point at other elements).</summary>
        private static void ReadProperties(Element element, XElement node)
        {
            XElement face = node.Element("hostFace");
            if (face != null && element is FamilyInstance instance)
                instance.HostFace = Faces(element.Document.GetElement(new ElementId((int)face.Attribute("element"))))[(int)face.Attribute("face")].Reference;
            foreach (XElement p in node.Elements("property"))
            {
                PropertyInfo property = element.GetType().GetProperty((string)p.Attribute("name"))
                    ?? throw new InvalidDataException(element.GetType().Name + " has no property " + (string)p.Attribute("name") + ".");
                property.SetValue(element, ParseValue(property.PropertyType, (string)p.Attribute("value"), element.Document));
            }
        }

        private static Schema ReadSchema(Guid guid, XElement entity)
        {
            var schema = new Schema(guid, (string)entity.Attribute("schemaName") ?? guid.ToString());
            foreach (XElement field in entity.Elements("field"))
                schema.fields.Add(new Field(schema, (string)field.Attribute("name"), TypeOf((string)field.Attribute("type"))));
            return schema;
        }

        private static Type TypeOf(string name) =>
            name == "ElementId" ? typeof(ElementId) : name == "XYZ" ? typeof(XYZ) : Type.GetType(name) ?? typeof(string);

        private static void ReadFamily(FamilyManager manager, XElement root)
        {
            foreach (XElement p in root.Elements("familyParameter"))
            {
                var definition = new Definition((string)p.Attribute("name"), ParseEnum<StorageType>((string)p.Attribute("storage")));
                if (p.Attribute("parameterType") != null) definition.ParameterType = ParseEnum<ParameterType>((string)p.Attribute("parameterType"));
                if (p.Attribute("group") != null) definition.ParameterGroup = ParseEnum<BuiltInParameterGroup>((string)p.Attribute("group"));
                if (p.Attribute("builtIn") != null) definition.BuiltInParameter = ParseEnum<BuiltInParameter>((string)p.Attribute("builtIn"));
                if (p.Attribute("guid") != null) definition.GUID = new Guid((string)p.Attribute("guid"));
                string formula = (string)p.Attribute("formula");
                manager.parameters.Add(new FamilyParameter(definition, (bool?)p.Attribute("instance") ?? false) { Formula = string.IsNullOrEmpty(formula) ? null : formula });
            }
            foreach (XElement t in root.Elements("familyType"))
            {
                var type = new FamilyType((string)t.Attribute("name"), manager.document);
                foreach (XElement v in t.Elements("value"))
                {
                    FamilyParameter parameter = manager.get_Parameter((string)v.Attribute("parameter"));
                    if (parameter != null) type.values[parameter.Definition.Name] = ParseStored(parameter.StorageType, (string)v.Attribute("value"));
                }
                manager.types.Add(type);
                if ((bool?)t.Attribute("current") == true) manager.currentType = type;
            }
            if (manager.currentType == null) manager.currentType = manager.types.FirstOrDefault();
        }

        private static Location ReadLocation(XElement node)
        {
            switch (node.Name.LocalName)
            {
                case "point": return new LocationPoint(Point(node, "")) { Rotation = (double?)node.Attribute("rotation") ?? 0 };
                case "line": return new LocationCurve(Line.CreateBound(Point(node, "", "0"), Point(node, "", "1")));
                case "arc":
                    return new LocationCurve(Arc.Create(Point(node, "c"), (double)node.Attribute("radius"), (double)node.Attribute("start"),
                        (double)node.Attribute("end"), Point(node, "x"), Point(node, "y")));
                case "spline": return new LocationCurve(HermiteSpline.Create(node.Elements("p").Select(p => Point(p, "")).ToList(), false));
                default: throw new InvalidDataException("Unknown location " + node.Name + ".");
            }
        }

        private static XYZ Point(XElement node, string prefix, string suffix = "") =>
            new XYZ((double?)node.Attribute(prefix + "x" + suffix) ?? 0, (double?)node.Attribute(prefix + "y" + suffix) ?? 0, (double?)node.Attribute(prefix + "z" + suffix) ?? 0);

        private static BoundingBoxXYZ ReadBox(XElement node)
        {
            var box = new BoundingBoxXYZ
            {
                Min = new XYZ((double)node.Attribute("minX"), (double)node.Attribute("minY"), (double)node.Attribute("minZ")),
                Max = new XYZ((double)node.Attribute("maxX"), (double)node.Attribute("maxY"), (double)node.Attribute("maxZ")),
            };
            if (node.Attribute("transform") != null)
            {
                double[] t = ((string)node.Attribute("transform")).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, Invariant)).ToArray();
                box.Transform = new Transform(new XYZ(t[0], t[1], t[2]), new XYZ(t[3], t[4], t[5]), new XYZ(t[6], t[7], t[8]), new XYZ(t[9], t[10], t[11]));
            }
            return box;
        }

        private static T ParseEnum<T>(string text) => (T)Enum.Parse(typeof(T), text);

        private static object ParseStored(StorageType storage, string text) =>
            text == null ? null : ParseValue(storage == StorageType.Double ? typeof(double) : storage == StorageType.Integer ? typeof(int)
                : storage == StorageType.ElementId ? typeof(ElementId) : typeof(string), text, null);

        private static object ParseValue(Type type, string text, Document document)
        {
            if (text == null) return null;
            if (type == typeof(string)) return text;
            if (type == typeof(double)) return double.Parse(text, Invariant);
            if (type == typeof(int)) return int.Parse(text, Invariant);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(Guid)) return new Guid(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(ElementId)) return new ElementId(int.Parse(text, Invariant));
            if (type == typeof(XYZ))
            {
                double[] v = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, Invariant)).ToArray();
                return new XYZ(v[0], v[1], v[2]);
            }
            if (typeof(Element).IsAssignableFrom(type)) return document.GetElement(new ElementId(int.Parse(text, Invariant)));
            throw new InvalidDataException("Cannot read a value of type " + type.Name + ".");
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case double d: return d.ToString("R", Invariant);
                case int i: return i.ToString(Invariant);
                case bool b: return b ? "true" : "false";
                case XYZ p: return Text(p.X) + " " + Text(p.Y) + " " + Text(p.Z);
                case Element e: return e.Id.IntegerValue.ToString(Invariant);
                default: return value.ToString();
            }
        }

        private static bool Writable(Type type) =>
            type == typeof(string) || type == typeof(double) || type == typeof(int) || type == typeof(bool) || type.IsEnum
            || type == typeof(ElementId) || type == typeof(XYZ) || typeof(Element).IsAssignableFrom(type);

        internal static string Write(Document document)
        {
            var root = new XElement("model", new XAttribute("kind", document.IsFamilyDocument ? "family" : "project"),
                new XAttribute("nextId", document.nextId), new XAttribute("units", document.DisplayUnitSystem),
                new XAttribute("version", document.Application.VersionNumber));
            foreach (Element element in document.elements.Values) root.Add(WriteElement(element));
            foreach (Category category in document.Settings.Categories)
                foreach (Category subcategory in category.SubCategories)
                    root.Add(new XElement("subcategory", new XAttribute("category", category.BuiltInCategory), new XAttribute("name", subcategory.Name)));
            if (document.IsFamilyDocument)
            {
                FamilyManager manager = document.FamilyManager;
                foreach (FamilyParameter p in manager.parameters)
                    root.Add(new XElement("familyParameter", new XAttribute("name", p.Definition.Name), new XAttribute("storage", p.StorageType),
                        new XAttribute("parameterType", p.Definition.ParameterType), new XAttribute("group", p.Definition.ParameterGroup),
                        new XAttribute("instance", p.IsInstance), new XAttribute("formula", p.Formula ?? ""),
                        p.Definition.BuiltInParameter == BuiltInParameter.INVALID ? null : new XAttribute("builtIn", p.Definition.BuiltInParameter),
                        p.IsShared ? new XAttribute("guid", p.GUID) : null));
                foreach (FamilyType t in manager.types)
                    root.Add(new XElement("familyType", new XAttribute("name", t.Name), t == manager.currentType ? new XAttribute("current", true) : null,
                        t.values.Where(v => v.Value != null).Select(v => new XElement("value", new XAttribute("parameter", v.Key), new XAttribute("value", Text(v.Value))))));
            }
            return new XDocument(root).ToString();
        }

        private static XElement WriteElement(Element element)
        {
            string cls = element.GetType().FullName.Substring(Namespace.Length);
            var node = new XElement("element", new XAttribute("class", cls), new XAttribute("id", element.Id.IntegerValue),
                new XAttribute("uniqueId", element.UniqueId), new XAttribute("name", element.name));
            if (element.BuiltInCategory != BuiltInCategory.INVALID) node.Add(new XAttribute("category", element.BuiltInCategory));
            if (element.TypeId != ElementId.InvalidElementId) node.Add(new XAttribute("type", element.TypeId.IntegerValue));
            if (element.LevelId != ElementId.InvalidElementId) node.Add(new XAttribute("level", element.LevelId.IntegerValue));
            foreach (Parameter p in element.parameters)
            {
                Definition d = p.Definition;
                node.Add(new XElement("parameter", new XAttribute("name", d.Name), new XAttribute("storage", p.StorageType),
                    p.value == null ? null : new XAttribute("value", Text(p.value)),
                    d.BuiltInParameter == BuiltInParameter.INVALID ? null : new XAttribute("builtIn", d.BuiltInParameter),
                    p.IsShared ? new XAttribute("guid", d.GUID) : null, p.IsReadOnly ? new XAttribute("readOnly", true) : null,
                    new XAttribute("parameterType", d.ParameterType), d.UnitType == UnitType.UT_Undefined ? null : new XAttribute("unitType", d.UnitType),
                    d.ParameterGroup == BuiltInParameterGroup.INVALID ? null : new XAttribute("group", d.ParameterGroup)));
            }
            foreach (PropertyInfo property in element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.DeclaringType == typeof(Element) || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0
                    || !Writable(property.PropertyType)) continue;
                object value = property.GetValue(element);
                if (value != null) node.Add(new XElement("property", new XAttribute("name", property.Name), new XAttribute("value", Text(value))));
            }
            if (element.Location != null) node.Add(new XElement("location", WriteLocation(element.Location)));
            if (element.boundingBox != null) node.Add(WriteBox("box", element.boundingBox));
            if (element is FamilyInstance instance && instance.HostFace?.Target is Face face && face.Owner?.Document == element.Document
                && instance.HostFace.LinkedElementId == ElementId.InvalidElementId && Faces(face.Owner).Contains(face))
                node.Add(new XElement("hostFace", new XAttribute("element", face.Owner.Id.IntegerValue), new XAttribute("face", Faces(face.Owner).IndexOf(face))));
            foreach (Solid solid in element.geometry.OfType<Solid>().Where(s => s.Box != null)) node.Add(WriteBox("solid", solid.Box));
            foreach (var pair in element.entities)
                node.Add(new XElement("entity", new XAttribute("schema", pair.Key), new XAttribute("schemaName", pair.Value.Schema.SchemaName),
                    pair.Value.values.Where(v => v.Value != null).Select(v => new XElement("field", new XAttribute("name", v.Key),
                        new XAttribute("type", v.Value is ElementId ? "ElementId" : v.Value is XYZ ? "XYZ" : v.Value.GetType().FullName), Text(v.Value)))));
            if (element is Family family && family.familyModel != null)
                node.Add(new XElement("family", XElement.Parse(family.familyModel)));
            return node;
        }

        private static List<Face> Faces(Element element) => element.geometry.OfType<Solid>().Where(s => s.Box != null).SelectMany(s => s.faces).ToList();

        private static XElement WriteLocation(Location location)
        {
            if (location is LocationPoint point)
                return new XElement("point", Coordinates(point.Point, "", ""), new XAttribute("rotation", Text(point.Rotation)));
            Curve curve = ((LocationCurve)location).Curve;
            switch (curve)
            {
                case Line line: return new XElement("line", Coordinates(line.GetEndPoint(0), "", "0"), Coordinates(line.GetEndPoint(1), "", "1"));
                case Arc arc:
                    return new XElement("arc", Coordinates(arc.Center, "c", ""), new XAttribute("radius", Text(arc.Radius)), Coordinates(arc.XDirection, "x", ""),
                        Coordinates(arc.YDirection, "y", ""), new XAttribute("start", Text(arc.GetEndParameter(0))), new XAttribute("end", Text(arc.GetEndParameter(1))));
                default: return new XElement("spline", ((HermiteSpline)curve).ControlPoints.Select(p => new XElement("p", Coordinates(p, "", ""))));
            }
        }

        private static IEnumerable<XAttribute> Coordinates(XYZ p, string prefix, string suffix) => new[]
        {
            new XAttribute(prefix + "x" + suffix, Text(p.X)), new XAttribute(prefix + "y" + suffix, Text(p.Y)), new XAttribute(prefix + "z" + suffix, Text(p.Z)),
        };

        private static XElement WriteBox(string name, BoundingBoxXYZ box)
        {
            Transform t = box.Transform;
            return new XElement(name,
                new XAttribute("minX", Text(box.Min.X)), new XAttribute("minY", Text(box.Min.Y)), new XAttribute("minZ", Text(box.Min.Z)),
                new XAttribute("maxX", Text(box.Max.X)), new XAttribute("maxY", Text(box.Max.Y)), new XAttribute("maxZ", Text(box.Max.Z)),
                t.IsIdentity ? null : new XAttribute("transform", string.Join(" ", new[] { t.Origin, t.BasisX, t.BasisY, t.BasisZ }.Select(Text))));
        }
    }

    public partial class Document
    {
        /// <summary>Writes the document to its file.</summary>
        public void Save()
        {
            if (PathName.Length == 0) throw new InvalidOperationException("The document has never been saved; use SaveAs.");
            if (openTransaction != null) throw new InvalidOperationException("A transaction is open on the document.");
            File.WriteAllText(PathName, ModelFile.Write(this));
            IsModified = false;
        }

        public void Save(SaveOptions options) => Save();

        public void SaveAs(string filepath) => SaveAs(filepath, new SaveAsOptions());

        public void SaveAs(string filepath, SaveAsOptions options)
        {
            if (File.Exists(filepath) && !options.OverwriteExistingFile && Path.GetFullPath(filepath) != PathName)
                throw new InvalidOperationException("The file exists already.");
            PathName = Path.GetFullPath(filepath);
            Save();
        }

        /// <summary>Closes the document, saving it first when asked and it has changes.</summary>
        public bool Close(bool saveModified)
        {
            if (openTransaction != null) throw new InvalidOperationException("A transaction is open on the document.");
            if (saveModified && IsModified && PathName.Length > 0) Save();
            Application.documents.Remove(this);
            return true;
        }

        public bool Close() => Close(true);
    }
}
