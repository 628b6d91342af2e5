using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.ElementUtils
{
    public static class DocumentUtils
    {
        /// <summary>
        /// True when the element lives in another document than doc (it came through a link).
        /// </summary>
        public static bool IsElementLinked(this Element element, Document doc)
        {
            return element != null && doc != null && element.Document != doc;
        }

        public static bool IsElementLinked(this Element element, UIDocument uiDoc)
        {
            return IsElementLinked(element, uiDoc?.Document);
        }

        /// <summary>
        /// The element of the document shown in uiDoc.
        /// </summary>
        public static Element GetElement(this UIDocument uiDoc, ElementId id)
        {
            return uiDoc.Document.GetElement(id);
        }

        /// <summary>
        /// The element of the document with the id value.
        /// </summary>
        public static Element GetElement(this Document doc, int id)
        {
            return doc.GetElement(new ElementId(id));
        }

        /// <summary>
        /// Deletes the element from its document; the ids deleted with it, none when it could not be deleted.
        /// </summary>
        public static ICollection<ElementId> DeleteElement(this Element element)
        {
            try
            {
                return element == null ? new List<ElementId>() : element.Document.Delete(element.Id);
            }
            catch (Exception)
            {
                return new List<ElementId>();
            }
        }

        public static bool DeleteElement(Document doc, Element element)
        {
            return element != null && DeleteElement(doc, element.Id);
        }

        public static bool DeleteElement(Document doc, ElementId id)
        {
            try
            {
                return doc.Delete(id).Count > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the elements of doc among elements; false when any could not be deleted.
        /// </summary>
        public static bool DeleteElements(List<Element> elements, Document doc)
        {
            var deleted = true;
            foreach (var element in elements.Where(x => x != null && x.Document == doc))
            {
                deleted &= DeleteElement(doc, element.Id);
            }
            return deleted;
        }

        /// <summary>
        /// doc and the documents of its loaded links, each once.
        /// </summary>
        public static List<Document> GetAllDocuments(Document doc)
        {
            var documents = new List<Document> { doc };
            foreach (var link in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>())
            {
                var linkDoc = link.GetLinkDocument();
                if (linkDoc != null && !documents.Contains(linkDoc))
                {
                    documents.Add(linkDoc);
                }
            }
            return documents;
        }

        /// <summary>
        /// The document of the file at path if the session has it open (alreadyOpen true), else the
        /// file opened; null when it cannot be opened.
        /// </summary>
        public static Document FindOrOpenDocument(string path, Application app, ref bool alreadyOpen)
        {
            var fullPath = Path.GetFullPath(path);
            foreach (Document doc in app.Documents)
            {
                if (!string.IsNullOrEmpty(doc.PathName) && string.Equals(Path.GetFullPath(doc.PathName), fullPath, StringComparison.OrdinalIgnoreCase))
                {
                    alreadyOpen = true;
                    return doc;
                }
            }
            alreadyOpen = false;
            try
            {
                return app.OpenDocumentFile(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The version number of the host application the document is open in.
        /// </summary>
        public static string GetAppVersion(this Document doc)
        {
            return doc?.Application?.VersionNumber;
        }
    }
}
