/*
 * Builds the datum for a straight wall from its interior and exterior layer faces, the frame
 * vectors of the chained vector provider, its location curve and its thickness. Unlike the
 * arc-wall provider, it adds no side curves or cylindrical faces. It also does no
 * interior/exterior swap, so the sides keep the labels the layer query gave them.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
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
    public class SimpleWallDatumProvider : IValueProvider<ElementPair, IHostDatumInfo>
    {
        private CutDocumentManager _docH;
        private IValueProvider<Element, FrameVectorBase> _hostVectorsProvider;

        public SimpleWallDatumProvider(CutDocumentManager docH)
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
                    List<FaceInfo> iFaces = FaceInfo.GetFacesInfo(item?.HostElement?.oElement as HostObject, LayerType.Interior);
                    List<FaceInfo> eFaces = FaceInfo.GetFacesInfo(item?.HostElement?.oElement as HostObject, LayerType.Exterior);
                    // A datum is built only when both sides yield faces; otherwise the method
                    // falls through to null.
                    if (!CollectionUtils.IsNullOrEmptyIList(iFaces) && !CollectionUtils.IsNullOrEmptyIList(eFaces))
                    {
                        // LC comes straight from the element's location curve, and HostThickness
                        // is the only AdditionalData entry.
                        HostObjectDatumInfo hostObjectDatumInfo = new HostObjectDatumInfo()
                        {
                            DocInfo = item.HostElement.DocInfo,
                            E = item.HostElement.oElement,
                            Vectors = _hostVectorsProvider.Provide(item.HostElement.oElement),
                            InteriorFaces = iFaces,
                            ExteriorFaces = eFaces,
                            LC = LocationUtils.GetLocationCurveCurve(item.HostElement.oElement)
                        };
                        hostObjectDatumInfo.AdditionalData["HostThickness"] = HostObjectUtilities.GetHostThickness(item.HostElement.oElement);
                        return hostObjectDatumInfo;
                    }
                }
            }
            catch { }

            // Also reached when any lookup throws, since the catch is empty.
            return null;
        }
    }
}
