/*
 * Builds a datum for a structural framing host from all of its fine-detail faces, minus those
 * facing along the beam axis. It adds the host's location curve and the symbol geometry transform
 * the faces were read in.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Providers
{
    public class StructuralFramingDatumProvider : IValueProvider<ElementPair, IHostDatumInfo>
    {
        private CutDocumentManager _docH;

        public StructuralFramingDatumProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public IHostDatumInfo Provide(ElementPair item)
        {
            try
            {
                if (item?.HostElement?.oElement != null)
                {
                    Transform symGeoTransform = Transform.Identity;
                    // GetFacesAll fills symGeoTransform through the ref parameter, which is why it
                    // starts as identity and is read only afterwards.
                    List<FaceInfo> faceInfos = FaceInfo.GetFacesAll(item.HostElement.oElement, ref symGeoTransform, false, null, ViewDetailLevel.Fine);
                    Curve lc = BeamUtils.GetLocationCurveForBeam(item.HostElement.oElement);
                    // The inverse transform takes the beam direction into the faces' coordinates,
                    // so the normal comparison below works in a single frame.
                    XYZ lcDir = symGeoTransform.Inverse.OfVector(VectorUtils.GetVectorOfCurve(lc));

                    // Drops faces with no normal and faces whose normal matches the axis in either
                    // sense within 0.0001, which are the faces across the beam's ends.
                    faceInfos.RemoveAll(fi => fi.N == null || VectorUtils.IsVectorsEqualAnySideByPointCompare(fi.N, lcDir, 0.0001));

                    // The result is a StructuralColumnDatumInfo, and its Vectors is never set, so
                    // it stays null.
                    return new StructuralColumnDatumInfo()
                    {
                        DocInfo = item.HostElement.DocInfo,
                        E = item.HostElement.oElement,
                        Faces = faceInfos,
                        LC = lc,
                        SymbolGeometryTransform = symGeoTransform
                    };
                }
            }
            catch { }

            return null;
        }
    }
}
