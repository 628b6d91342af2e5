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

        private int? _id;
        private string _document, _category, _level;

        // Identity values read from the element unless set.
        public int Id { get => _id ?? Element?.Id.IntegerValue ?? -1; set => _id = value; }

        /// <summary>The title of the element's document.</summary>
        public string Document { get => _document ?? Element?.Document?.Title ?? ""; set => _document = value; }

        /// <summary>The name of the element's category.</summary>
        public string Category { get => _category ?? Element?.Category?.Name ?? ""; set => _category = value; }

        public string Level { get => _level ?? LevelUtils.GetLevelName(Element, true); set => _level = value; }

        /// <summary>
        /// The link instance placing a linked element in the project (null for the project's own).
        /// </summary>
        public RevitLinkInstance LinkInstance { get; set; }

        /// <summary>
        /// The add-in's own object behind the row (a cutting or host element …).
        /// </summary>
        public object AdditionalElement { get; set; }

        /// <summary>
        /// The row may not be changed (a linked element …).
        /// </summary>
        public bool ReadOnly { get; set; }

        public ConnectorProfileType connectorProfileType { get; set; }

        private ElementType ElementType => Element as ElementType ?? (Element == null ? null : Element.Document.GetElement(Element.GetTypeId()) as ElementType);

        // Names and identity values read from the element unless set.
        private string _family, _type, _mark, _typeMark, _phase, _systemName, _systemType, _spaceNumber, _zoneName;

        public string Family { get => _family ?? ElementType?.FamilyName ?? ""; set => _family = value; }
        public string Type { get => _type ?? ElementType?.Name ?? Element?.Name ?? ""; set => _type = value; }
        public string Mark { get => _mark ?? Element?.LookupParameter("Mark")?.AsString() ?? ""; set => _mark = value; }
        public string TypeMark { get => _typeMark ?? ElementType?.LookupParameter("Type Mark")?.AsString() ?? ""; set => _typeMark = value; }
        public string Phase { get => _phase ?? ""; set => _phase = value; }
        public string SystemName { get => _systemName ?? ""; set => _systemName = value; }
        public string SystemType { get => _systemType ?? ""; set => _systemType = value; }
        public string SpaceNumber { get => _spaceNumber ?? ""; set => _spaceNumber = value; }
        public string ZoneName { get => _zoneName ?? ""; set => _zoneName = value; }

        public string FamilyTypeName => Family + " : " + Type;

        public string Family_And_Type => FamilyTypeName;

        public string FullId => Document + ":" + Id;

        /// <summary>
        /// Takes the element (of the link instance's document when linkInstance is set); with
        /// readParameters all its parameters with their values.
        /// </summary>
        public void Init(Element element, RevitLinkInstance linkInstance, bool readParameters)
        {
            Element = element;
            LinkInstance = linkInstance;
            if (readParameters)
            {
                ParameterInfoList = element.GetOrderedParameters().Select(p => new ParameterInfo(p, true)).ToList();
            }
        }

        /// <summary>
        /// The row's parameter of that name (StorageType.None: of any storage type), read from the
        /// element and kept when not yet among the row's parameters.
        /// </summary>
        public ParameterInfo GetParameterFromList(string name, StorageType storageType)
        {
            var info = ParameterInfoList.FirstOrDefault(p => p.Name == name);
            if (info == null && Element?.LookupParameter(name) is Parameter parameter)
            {
                info = new ParameterInfo(parameter, true);
                ParameterInfoList.Add(info);
            }
            return info != null && (storageType == StorageType.None || info.StorageType == storageType) ? info : null;
        }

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
