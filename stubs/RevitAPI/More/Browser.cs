// Stand-in for the host's API (Revit): the parts the family browser calls beyond the bulk — a new
// project document by unit system, a document's units set, and the DWFX export of views.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public Document NewProjectDocument(UnitSystem unitSystem) =>
            new Document(this, null, false) { DisplayUnitSystem = unitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL };
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>A set of views to export.</summary>
    public partial class ViewSet : System.Collections.IEnumerable
    {
        private readonly List<View> items = new List<View>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(View view) { if (items.Contains(view)) return false; items.Add(view); return true; }
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class DWFXExportOptions
    {
        public bool MergedViews { get; set; }
    }

    public partial class Document
    {
        /// <summary>The document takes the units' system (kept in its file).</summary>
        public void SetUnits(Units units)
        {
            CheckModifiable();
            DisplayUnitSystem = units.UnitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL;
        }

        /// <summary>
        /// Writes "name.dwfx" in the folder: a stand-in package (XML) listing the document and its
        /// views by name; false when there is no view.
        /// </summary>
        public bool Export(string folder, string name, ViewSet views, DWFXExportOptions options)
        {
            if (views == null || views.IsEmpty) return false;
            Directory.CreateDirectory(folder);
            var package = new XElement("dwfx", new XAttribute("document", Title),
                views.Cast<View>().Select(v => new XElement("view", new XAttribute("name", v.Name ?? ""))));
            string path = Path.Combine(folder, Path.GetExtension(name).ToLower() == ".dwfx" ? name : name + ".dwfx");
            package.Save(path);
            return true;
        }
    }
}
