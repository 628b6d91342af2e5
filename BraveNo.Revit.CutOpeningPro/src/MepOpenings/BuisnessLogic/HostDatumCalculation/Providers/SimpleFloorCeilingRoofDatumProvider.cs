/*
 * Builds a HostObjectDatumInfo for a floor, ceiling or roof host from its top and bottom layer
 * faces, its frame vectors and its thickness. It returns null if either face set is empty or
 * anything throws.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.Providers.FrameVectorsProviders;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Providers
{
    public class SimpleFloorCeilingRoofDatumProvider : IValueProvider<ElementPair, IHostDatumInfo>
    {
        private CutDocumentManager _docH;
        private IValueProvider<Element, FrameVectorBase> _hostVectorsProvider;

        public SimpleFloorCeilingRoofDatumProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _hostVectorsProvider = new HostObjectFrameVectorsProviderChainedFactory().Construct();
        }

        public IHostDatumInfo Provide(ElementPair item)
        {
            try
            {
                if (item?.HostElement?.oElement != null)
                {
                    // Bottom faces are stored as InteriorFaces and top faces as ExteriorFaces, so
                    // code reading the interior and exterior lists of this datum gets bottom and
                    // top.
                    List<FaceInfo> iFaces = FaceInfo.GetFacesInfo(item?.HostElement?.oElement as HostObject, LayerType.Bottom);
                    List<FaceInfo> eFaces = FaceInfo.GetFacesInfo(item?.HostElement?.oElement as HostObject, LayerType.Top);
                    if (!CollectionUtils.IsNullOrEmptyIList(iFaces) && !CollectionUtils.IsNullOrEmptyIList(eFaces))
                    {
                        // LC is left null here, unlike in the wall providers, and no side curves
                        // go into AdditionalData; HostThickness is the only entry added.
                        HostObjectDatumInfo hostObjectDatumInfo = new HostObjectDatumInfo()
                        {
                            DocInfo = item.HostElement.DocInfo,
                            E = item.HostElement.oElement,
                            Vectors = _hostVectorsProvider.Provide(item.HostElement.oElement),
                            InteriorFaces = iFaces,
                            ExteriorFaces = eFaces
                        };
                        hostObjectDatumInfo.AdditionalData["HostThickness"] = HostObjectUtilities.GetHostThickness(item.HostElement.oElement);
                        return hostObjectDatumInfo;
                    }
                }
            }
            catch { }

            // Missing hosts, empty face sets and any exception swallowed from the face, vector or
            // thickness lookups all end here.
            return null;
        }
    }
}
