// Stand-in for the host's API (Revit): the application object (documents, settings, version).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        internal readonly List<Document> documents = new List<Document>();

        public Application() { }

        public DocumentSet Documents => new DocumentSet(documents);
        public double ShortCurveTolerance => Curve.ShortCurveTolerance;
        public string Username { get; set; } = Environment.UserName;
        public string VersionNumber => "2021";
        public string VersionName => "Autodesk Revit 2021";
        public string VersionBuild => "21.0.0.0";

        /// <summary>Opens a model file of the stand-in's XML format (ModelFile.cs).</summary>
        public Document OpenDocumentFile(string fileName) => ModelFile.Open(this, fileName);

        public Document NewProjectDocument(string templateFileName) => new Document(this, null, false);

        public Document NewFamilyDocument(string templateFileName) => new Document(this, null, true);
    }

    public partial class ControlledApplication
    {
        private IDictionary<string, string> libraryPaths = new Dictionary<string, string>();

        internal ControlledApplication(Application application) { Application = application; }

        internal Application Application { get; }

        public string VersionNumber => Application.VersionNumber;
        public string VersionName => Application.VersionName;

        public IDictionary<string, string> GetLibraryPaths() => new Dictionary<string, string>(libraryPaths);

        public void SetLibraryPaths(IDictionary<string, string> paths) { libraryPaths = new Dictionary<string, string>(paths); }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class DocumentSet : System.Collections.IEnumerable
    {
        private readonly List<Document> items;

        internal DocumentSet(IEnumerable<Document> documents) { items = new List<Document>(documents); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
