/*
 * Keeps the damper mapping: a list of host entries, each holding in mappedTo the damper entries
 * allowed for that host. A host lookup turns an element into its family-and-type name and takes
 * the first entry whose FamilyAndType equals it exactly. That entry's dampers are then filtered by
 * connector profile type, and the chosen damper's UniqueId resolves to a FamilySymbol. Every
 * lookup swallows exceptions and returns null, so callers treat null as "no mapping".
 * CheckElementsForAvailableMapping runs the same chain to flag element pairs that have no matching
 * damper.
 */
using System.Collections.Generic;
using System.Linq;

using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Enums;

using BraveNo.Utilities;
using BraveNo.ElementUtils;
using BraveNo.ElementExtentions;

using Autodesk.Revit.DB;


namespace BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping
{
    public class MappingInfo
    {
        /// <summary>
        /// Backing list, created empty on first read through the property, so property callers
        /// never see null.
        /// </summary>
        private List<MappingElementInfo> _mappingElementsInfo; 
        public List<MappingElementInfo> MappingElementsInfo { 
            get 
            {
                if (_mappingElementsInfo == null)
                {
                    _mappingElementsInfo = new List<MappingElementInfo>();
                }
                return _mappingElementsInfo;
            }
            // Assigning null is allowed; the next read through the getter then replaces it with a
            // new empty list.
            set { _mappingElementsInfo = value; }
        }

        public MappingInfo() { }

        public MappingInfo(List<MappingElementInfo> mappingElementsInfo) : base()
        {
            MappingElementsInfo = mappingElementsInfo;
        }

        /// <summary>
        /// Reads the field directly, so a never-assigned list returns null without creating one.
        /// Returns the first matching entry's mappedTo list itself, which is null when nothing
        /// matches.
        /// </summary>
        public List<MappingElementInfo> GetInfoForElement(ElementInfoCS elementInfoCS)
        {
            List<MappingElementInfo> damperFamiliesMapping = null;
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(_mappingElementsInfo))
                {
                    // If several entries satisfy isEquals, only the first in list order counts.
                    MappingElementInfo mappingElementInfo = _mappingElementsInfo.Where((mI) => mI.isEquals(elementInfoCS)).FirstOrDefault();
                    if (mappingElementInfo != null)
                    {
                        damperFamiliesMapping = mappingElementInfo.mappedTo;
                    }
                }
            }
            catch { }
            return damperFamiliesMapping;
        }

        /// <summary>
        /// Returns the host entry with no profile filtering; null when no entry has an equal
        /// family-and-type string or the lookup throws.
        /// </summary>
        public MappingElementInfo GetMappedInfoForByHost(Element oHostElement)
        {
            MappingElementInfo mappedInfoForHost = null;

            try
            {
                string hostFamilyAndTypeName = ElementInfoUtils.GetFamilyAndTypeName(oHostElement, false);
                mappedInfoForHost =  MappingElementsInfo.Where((mI) => mI.FamilyAndType == hostFamilyAndTypeName).FirstOrDefault();
            }catch { }

            return mappedInfoForHost;
        }

        
        /// <summary>
        /// A null mappedInfoForHost makes the member access throw, and the catch turns that into a
        /// null result. Among dampers with the same profile type, the first one in list order wins.
        /// </summary>
        public MappingElementInfo GetMappedDamperInfoByProfileShape(MappingElementInfo mappedInfoForHost, int profileType)
        {
            MappingElementInfo damperMappedInfo = null;

            try
            {
                if ((mappedInfoForHost.mappedTo != null) && (mappedInfoForHost.mappedTo.Count > 0))
                {

                    damperMappedInfo = mappedInfoForHost.mappedTo.Where((mI) => mI.connectorProfileType == profileType).FirstOrDefault();
                }
            }
            catch { }

            return damperMappedInfo;
        }


        /// <summary>
        /// Combines the host lookup with the profile filter. A host with no entry and a host whose
        /// entry lacks that profile both give null.
        /// </summary>
        public MappingElementInfo GetMappedDamperInfoByHostProfileShape(Element oHostElement, int profileType)
        {
            MappingElementInfo damperMappedInfo = null;
            
            try
            {
                string hostFamilyAndTypeName = ElementInfoUtils.GetFamilyAndTypeName(oHostElement, false);
                MappingElementInfo mappedInfoForHost = MappingElementsInfo.Where((mI) => mI.FamilyAndType == hostFamilyAndTypeName).FirstOrDefault();

                if (mappedInfoForHost != null)
                {
                    damperMappedInfo = GetMappedDamperInfoByProfileShape(mappedInfoForHost, profileType);
                }
            }
            catch { }

            return damperMappedInfo;
        }


        /// <summary>
        /// Returns null when no damper matches, its UniqueId is blank, or the resolved element is
        /// not a FamilySymbol, because of the "as" cast.
        /// </summary>
        public FamilySymbol GetFamilySymbolByConfig(Document doc, Element hostElement, int profileShape)
        {
            try
            {
                MappingElementInfo damperMappedInfo = GetMappedDamperInfoByHostProfileShape(hostElement, profileShape);
                if ((damperMappedInfo != null) && (!string.IsNullOrWhiteSpace(damperMappedInfo.UniqueId)))
                {
                    return CollectorUtils.GetElement( doc, damperMappedInfo.UniqueId)  as FamilySymbol;
                }
            }
            catch { }

            return null;
        }


        /// <summary>
        /// Pairs with a null cutting element, host or host oElement are skipped, so they are
        /// neither flagged nor collected. pairsWithoutConfigs must be non-null; otherwise the first
        /// Add throws and the catch silently ends the scan.
        /// </summary>
        public void CheckElementsForAvailableMapping(List<ElementPair> elementPairs, List<ElementPair> pairsWithoutConfigs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
                {
                    foreach (ElementPair elementPair in elementPairs)
                    {
                        if ((elementPair != null) && (elementPair.CuttingElement != null) && (elementPair.HostElement != null) && elementPair.HostElement.oElement != null)
                        {
                            // The cutting element's ProfileShape is the key matched against each
                            // damper's connectorProfileType.
                            if (GetMappedDamperInfoByHostProfileShape(elementPair.HostElement.oElement, elementPair.CuttingElement.ProfileShape) == null)
                            {
                                // Flagged pairs stay in elementPairs; they are only marked and
                                // also appended to pairsWithoutConfigs.
                                elementPair.ExcludeCategory = ExcludeCategory.MissingConfiguration;
                                elementPair.ExcludeReason = ExcludeReason.NoMappingInfo;
                                pairsWithoutConfigs.Add(elementPair);
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
