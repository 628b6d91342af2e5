// Stand-in for the host's API (Revit): the in-memory document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A project or family document held in memory: elements by id. It is read from and written to the
    /// stand-in's XML model file (ModelFile.cs). Changes need an open transaction, which can roll them back.
    /// </summary>
    public partial class Document
    {
        internal SortedDictionary<int, Element> elements = new SortedDictionary<int, Element>();
        internal int nextId = 1000;

        /// <summary>A new empty project document (for building inputs).</summary>
        public Document() : this(new Application(), null, false) { }

        /// <summary>A new empty project or family document (for building inputs).</summary>
        public Document(bool isFamilyDocument) : this(new Application(), null, isFamilyDocument) { }

        internal Document(Application application, string pathName, bool isFamilyDocument)
        {
            Application = application;
            PathName = pathName ?? "";
            IsFamilyDocument = isFamilyDocument;
            application.documents.Add(this);
        }

        public Application Application { get; }
        public string PathName { get; internal set; }
        public bool IsFamilyDocument { get; internal set; }
        public bool IsLinked => false;
        public bool IsModified { get; internal set; }
        public bool IsValidObject => Application.documents.Contains(this);
        public string Title => PathName.Length == 0 ? (IsFamilyDocument ? "Family1" : "Project1") : Path.GetFileNameWithoutExtension(PathName);
        public Settings Settings { get; } = new Settings();
        public DisplayUnit DisplayUnitSystem { get; set; } = DisplayUnit.IMPERIAL;

        /// <summary>The active view: the first view of the document, made when there is none.</summary>
        public View ActiveView
        {
            get
            {
                View view = elements.Values.OfType<View>().FirstOrDefault();
                if (view == null) view = new View(this) { Name = "{3D}" };
                return view;
            }
        }

        internal ElementId NextId() => new ElementId(nextId++);

        internal void Add(Element element)
        {
            elements[element.Id.IntegerValue] = element;
            nextId = Math.Max(nextId, element.Id.IntegerValue + 1);
            IsModified = true;
        }

        /// <summary>Gives the element a new id (the model file keeps its ids).</summary>
        internal void Renumber(Element element, int id)
        {
            elements.Remove(element.Id.IntegerValue);
            element.Id = new ElementId(id);
            Add(element);
        }

        internal bool Contains(Element element) => elements.TryGetValue(element.Id.IntegerValue, out Element known) && known == element;

        public Element GetElement(ElementId id) =>
            id != null && elements.TryGetValue(id.IntegerValue, out Element element) ? element : null;

        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        /// <summary>Deletes the element and the elements that depend on it; returns their ids.</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            CheckModifiable();
            var deleted = new List<ElementId>();
            DeleteWithDependents(elementId, deleted);
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            CheckModifiable();
            var deleted = new List<ElementId>();
            foreach (ElementId id in elementIds.ToList()) DeleteWithDependents(id, deleted);
            return deleted;
        }

        private void DeleteWithDependents(ElementId id, List<ElementId> deleted)
        {
            if (!elements.TryGetValue(id.IntegerValue, out Element element)) return;
            elements.Remove(id.IntegerValue);
            deleted.Add(id);
            IsModified = true;
            foreach (Element other in elements.Values.ToList())
            {
                if (other.GetTypeId() == id || (other as FamilySymbol)?.familyId == id
                    || (other as FamilyInstance)?.hostId == id || (other as FamilyInstance)?.superComponentId == id)
                    DeleteWithDependents(other.Id, deleted);
            }
        }

        public void Regenerate() { CheckModifiable(); }

        public Units GetUnits() => new Units(DisplayUnitSystem == DisplayUnit.METRIC ? UnitSystem.Metric : UnitSystem.Imperial);

        /// <summary>Throws unless a transaction is open on the document.</summary>
        internal void CheckModifiable()
        {
            if (openTransaction == null)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException(
                    "Attempt to modify the model outside of transaction.");
            IsModified = true;
        }

        public bool IsModifiable => openTransaction != null;

        public static bool operator ==(Document left, Document right) => ReferenceEquals(left, right);
        public static bool operator !=(Document left, Document right) => !ReferenceEquals(left, right);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    public enum UnitSystem
    {
        Imperial = 0,
        Metric = 1,
    }

    public partial class Units
    {
        public Units(UnitSystem unitSystem) { UnitSystem = unitSystem; }

        internal UnitSystem UnitSystem { get; }
    }

    public partial class SaveOptions
    {
        public bool Compact { get; set; }
    }

    public partial class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
    }
}
