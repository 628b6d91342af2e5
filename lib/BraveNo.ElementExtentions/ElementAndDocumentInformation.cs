using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// An element with the document (project or link) it was read from.
    /// </summary>
    public class ElementAndDocumentInformation
    {
        public ElementAndDocumentInformation(Element element, DocumentInfo docInfo)
        {
            oElement = element;
            DocInfo = docInfo;
        }

        public Element oElement { get; }

        public DocumentInfo DocInfo { get; }

        public static List<ElementAndDocumentInformation> ConvertToList(DocumentInfo docInfo, IEnumerable<Element> elements)
        {
            return elements.Select(x => new ElementAndDocumentInformation(x, docInfo)).ToList();
        }
    }
}
