/*
 * Holds a copy of a Revit element's ids, document, category, family and type names, and connector
 * profile type. It is built either from an ElementInfoCS or from raw elements wrapped in one.
 * Instances compare by their ids and names, hash by FamilyTypeName, and sort by the "Family :
 * Type" text. They can also act as their own equality comparer, so they work as keys in sets and
 * dictionaries and in sorted lists.
 */
using System;
using System.Collections.Generic;
using BraveNo.ElementExtentions;
using BraveNo.Utilities;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping
{
    public class MappingElementInfo : IComparable, IEqualityComparer<MappingElementInfo>
    {
        public int Id;
        public string UniqueId;
        public string Document;
        public string FullId;
        public string FamilyTypeName;
        public string Category;
        public string Family;
        public string Type;
        public int connectorProfileType;
        public string MappingColumnName;
        /// <summary>
        /// Not filled by the factory methods; it stays null until a caller assigns it.
        /// </summary>
        public List<MappingElementInfo> mappedTo;

        /// <summary>
        /// Shows "Family : Type" when either part is non-blank; for example, Family "Damper" with a
        /// null Type gives "Damper : ". When both parts are blank, it is empty.
        /// </summary>
        public string FamilyAndType
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Family) || !string.IsNullOrWhiteSpace(Type))
                    return Family + " : " + Type;
                else
                    return "";
            }
        }

        public MappingElementInfo MappingElementInfoObject
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Compares Id, UniqueId, FamilyTypeName, Category, Family and Type. Document, FullId,
        /// connector profile type, column name and mappedTo are ignored, so two copies differing
        /// only in those fields count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool equal = false;
            MappingElementInfo eI = obj as MappingElementInfo; 
            if (eI != null)
            {
                if (this.Id == eI.Id &&
                this.UniqueId == eI.UniqueId &&
                FamilyTypeName == eI.FamilyTypeName &&
                this.Category == eI.Category &&
                this.Family == eI.Family &&
                this.Type == eI.Type
                )
                    equal = true;
            }
            
            return equal;
        }

        /// <summary>
        /// Hashing on FamilyTypeName alone stays consistent with Equals, since equal instances
        /// always share that value, but all entries of one family type land in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return FamilyTypeName.GetHashCode();
        }

        public override string ToString()
        {
            return FamilyAndType;
        }


        /// <summary>
        /// Matches against an ElementInfoCS on Id and the four name fields; unlike Equals, it does
        /// not compare UniqueId.
        /// </summary>
        public bool isEquals(ElementInfoCS other)
        {
            bool equal = false;

            if (other != null )
            {
                if (this.Id == other.Id &&
                this.FamilyTypeName == other.FamilyTypeName &&
                this.Category == other.Category &&
                this.Family == other.Family &&
                this.Type == other.Type
                )
                    equal = true;
            }

            return equal;
        }


        /// <summary>
        /// Returns null when the source or its Element is null. Otherwise it copies the fields,
        /// taking UniqueId from the Revit element and storing the connector profile type as its int
        /// value.
        /// </summary>
        public static MappingElementInfo CreateMappingElementInfo(ElementInfoCS elementInfoCS)
        {
            MappingElementInfo mappingElementInfo = null;
            if (elementInfoCS != null && elementInfoCS.Element != null)
            {
                mappingElementInfo = new MappingElementInfo();
                mappingElementInfo.Id = elementInfoCS.Id;
                mappingElementInfo.UniqueId = elementInfoCS.Element.UniqueId;
                mappingElementInfo.Document = elementInfoCS.Document;
                mappingElementInfo.FullId = elementInfoCS.FullId;
                mappingElementInfo.FamilyTypeName = elementInfoCS.FamilyTypeName;
                mappingElementInfo.Category = elementInfoCS.Category;
                mappingElementInfo.Family = elementInfoCS.Family;
                mappingElementInfo.Type = elementInfoCS.Type;
                mappingElementInfo.connectorProfileType = (int)elementInfoCS.connectorProfileType;
            }
            return mappingElementInfo;
        }

        /// <summary>
        /// Returns null, not an empty list, for null or empty input. Null entries and entries
        /// without an Element are skipped.
        /// </summary>
        public static List<MappingElementInfo> CreateMappingElementsInfo(List<ElementInfoCS> elementsInfoCS)
        {
            List<MappingElementInfo> mappingElementsInfo = null;
            if (elementsInfoCS != null && elementsInfoCS.Count > 0)
            {
                mappingElementsInfo = new List<MappingElementInfo>();
                foreach (ElementInfoCS elementInfoCS in elementsInfoCS)
                {
                    if (elementInfoCS != null && elementInfoCS.Element != null)
                    {
                        MappingElementInfo mappingElementInfo =
                            CreateMappingElementInfo(elementInfoCS);
                        if (mappingElementInfo != null)
                        {
                            mappingElementsInfo.Add(mappingElementInfo);
                        }
                    }
                }
            }

            return mappingElementsInfo;
        }

        /// <summary>
        /// Wraps each element in an ElementInfoCS, stamps the given connector profile type on it,
        /// and converts it. An element that throws is skipped rather than aborting the list. Null
        /// or empty input again gives null.
        /// </summary>
        public static List<MappingElementInfo> CreateMappingElementsInfo(ConnectorProfileType connectorProfileType, List<Element> elements)
        {
            List<MappingElementInfo> mappingElementsInfo = null;
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                mappingElementsInfo = new List<MappingElementInfo>();
                foreach (Element element in elements)
                {
                    try
                    {
                        if (element != null)
                        {
                            ElementInfoCS elementInfoCS = new ElementInfoCS(element, true);
                            if (elementInfoCS != null && elementInfoCS.Element != null)
                            {
                                elementInfoCS.connectorProfileType = connectorProfileType;
                                MappingElementInfo mappingElementInfo = CreateMappingElementInfo(elementInfoCS);
                                if (mappingElementInfo != null)
                                {
                                    mappingElementsInfo.Add(mappingElementInfo);
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

            return mappingElementsInfo;
        }

        /// <summary>
        /// Orders by the FamilyAndType text; a null argument sorts before this instance.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj == null) return 1;
            return this.FamilyAndType.CompareTo((obj as MappingElementInfo).FamilyAndType);
        }

        /// <summary>
        /// Comparer form of Equals that delegates to Equals(object) on whichever argument is
        /// non-null.
        /// </summary>
        public bool Equals(MappingElementInfo x, MappingElementInfo y)
        {
            if (x != null)
                return x.Equals((object)y);
            return y != null && y.Equals((object)x);
        }

        public int GetHashCode(MappingElementInfo obj)
        {
            return obj.GetHashCode();
        }
    }
}
