/*
 * Stores the identity of a Revit element: its integer id and unique id, copies of both as
 * originals, file and link details, and the live element and document info, which XML
 * serialization skips.
 */
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.Models.HostElements
{
    public class HostElement
    {
        public int Id;
        public string GUID;

        public string OriginalGUID;

        [System.Xml.Serialization.XmlIgnore]
        public string UniqueGuidByLinkInstance => $"{DocInfo?.LinkDocInst?.UniqueId ?? "-1"} : {oElement?.UniqueId ?? "-1"}";


        public string PairGuid;

        public string RvtFileName;

        public string LinkedDocInstancesGUID;

        public string CutCategoryName;

        [System.Xml.Serialization.XmlIgnore]
        public Element oElement;

        [System.Xml.Serialization.XmlIgnore]
        public DocumentInfo DocInfo;

        /// <summary>
        /// Stays -1 when no element was given or reading its id failed.
        /// </summary>
        public int OriginalId = -1;

        public HostElement()
        {

        }

        public HostElement(Element el)
        {
            if (el is not null)
            {
                try
                {
                    OriginalId = el.Id.IntegerValue;
                    OriginalGUID = el.UniqueId;

                    Id = el.Id.IntegerValue;
                    GUID = el.UniqueId;
                    oElement = el;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Chaining to the one-argument constructor sets the same fields first. This body then adds
        /// DocInfo, which stays null for a null element.
        /// </summary>
        public HostElement(Element el, DocumentInfo hostDocument)
            : this(el)
        {
            if (el is not null)
            {
                try
                {
                    OriginalId = el.Id.IntegerValue;
                    OriginalGUID = el.UniqueId;

                    Id = el.Id.IntegerValue;
                    GUID = el.UniqueId;
                    oElement = el;
                    DocInfo = hostDocument;
                }
                catch
                {

                }
            }
        }
    }
}
