using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.ElementUtils;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// An element as a row of the add-ins' tables: the element, its host, level and parameter
    /// values, and what the add-in attaches to the row (AdditionalData).
    /// </summary>
    public class ElementInfoCS
    {
        public ElementInfoCS()
        {
        }

        public ElementInfoCS(Element element) : this(element, false)
        {
        }

        /// <summary>
        /// With withHost, the element's host is kept too (HostElement).
        /// </summary>
        public ElementInfoCS(Element element, bool withHost)
        {
            Element = element;
            if (withHost)
            {
                HostElement = (element as FamilyInstance)?.Host;
            }
        }

        public Element Element { get; set; }

        public Element HostElement { get; set; }

        /// <summary>
        /// What the add-in keeps with the row (an element pair …).
        /// </summary>
        public object AdditionalData { get; set; }

        /// <summary>
        /// The values of the table's parameter columns.
        /// </summary>
        public List<ParameterInfo> ParameterInfoList { get; set; } = new List<ParameterInfo>();

        public int Id => Element?.Id.IntegerValue ?? -1;

        public Document Document => Element?.Document;

        public Category Category => Element?.Category;

        public string Level => LevelUtils.GetLevelName(Element, true);

        /// <summary>
        /// The host of a hosted element: Element and HostElement are both the host; null for an
        /// element without one.
        /// </summary>
        public static ElementInfoCS GetHostData(Element element)
        {
            var host = (element as FamilyInstance)?.Host;
            return host == null ? null : new ElementInfoCS(host) { HostElement = host };
        }

        /// <summary>
        /// One row per element of doc among elements (links' elements too when withLinked), with
        /// their hosts when withHost and the values of parameters.
        /// </summary>
        public static List<ElementInfoCS> ConvertElementsToElementInfoCSList(Document doc, IEnumerable<Element> elements, bool withHost,
            List<ParameterInfo> parameters, object additionalData, bool withLinked)
        {
            return elements
                .Where(x => x != null && (withLinked || x.Document == doc))
                .Select(x => new ElementInfoCS(x, withHost)
                {
                    AdditionalData = additionalData,
                    ParameterInfoList = parameters?.Select(p => ParameterInfo.GetParameter(x, p)).Where(p => p != null).Select(p => new ParameterInfo(p, true)).ToList()
                        ?? new List<ParameterInfo>(),
                })
                .ToList();
        }
    }
}
