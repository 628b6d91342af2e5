using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// A document open in the session: the current project (LinkDocInst null) or a linked model
    /// together with the link instance that places it in the current project.
    /// </summary>
    public class DocumentInfo
    {
        public DocumentInfo(Document doc, Instance linkDocInst)
        {
            Doc = doc;
            LinkDocInst = linkDocInst;
        }

        public Document Doc { get; }

        public Instance LinkDocInst { get; }

        public string DocTitle => Doc?.Title;

        /// <summary>
        /// The link instance's transform; identity for the current project.
        /// </summary>
        private Transform LinkTransform => LinkDocInst?.GetTransform() ?? Transform.Identity;

        /// <summary>
        /// A point of this document in the current project's coordinates.
        /// </summary>
        public XYZ OfPointInMainDocument(XYZ point) => LinkTransform.OfPoint(point);

        /// <summary>
        /// A direction of this document in the current project's coordinates.
        /// </summary>
        public XYZ OfVectorInMainDocument(XYZ vector) => LinkTransform.OfVector(vector);

        /// <summary>
        /// A direction of the current project in this document's coordinates.
        /// </summary>
        public XYZ OfVectorInInstance(XYZ vector) => LinkTransform.Inverse.OfVector(vector);

        /// <summary>
        /// The entry of the link instance with the given UniqueId, or null.
        /// </summary>
        public static DocumentInfo GetLinkedDocument(List<DocumentInfo> documentInfos, string linkInstanceUniqueId)
        {
            return documentInfos?.Find(x => x.LinkDocInst != null && x.LinkDocInst.UniqueId == linkInstanceUniqueId);
        }
    }
}
