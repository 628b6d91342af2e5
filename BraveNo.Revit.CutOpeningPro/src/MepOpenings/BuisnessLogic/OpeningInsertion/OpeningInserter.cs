/*
 * Turns an element pair into an opening. Provide asks an injected provider for insertion data and,
 * when that data is valid, hands it with the pair to an injected creator; otherwise it returns a
 * result that carries only an exclusion status. PlaceInstanceInstance places a hosted family
 * instance for the creators. When the host sits in a linked model, it first converts the
 * reference, point and facing into main-document space. If the first attempt ends up with no host,
 * it retries at the nearest face-edge point. It then sets SetOriginalPointAfterDimensions on the
 * shared creation data so the creator can move the instance back once it is sized.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.CreateElementUtils;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion
{
    public class OpeningInserter : IValueProvider<ElementPair, OpeningCreationResult>
    {
        CutDocumentManager _docH;
        /// <summary>
        /// Computes insertion data for a pair; whether the result is null, invalid or valid decides
        /// which of the three branches Provide takes.
        /// </summary>
        IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;
        /// <summary>
        /// Builds the opening from the data and the pair; the providers OpeningInArcWallProvider
        /// and OpeningInSimpleFloorCeilingRoofProvider are of this shape.
        /// </summary>
        IValueProvider<OpeningCreationData, OpeningCreationResult> _openingCreator;

        public OpeningInserter(CutDocumentManager docH, IValueProvider<ElementPair, IOpeningInsertionData> insertionDataProvider, IValueProvider<OpeningCreationData, OpeningCreationResult> openingCreator)
        {
            _docH = docH;
            _insertionDataProvider = insertionDataProvider;
            _openingCreator = openingCreator;
        }

        /// <summary>
        /// On valid data the creator's result is returned unchanged, so it is null whenever the
        /// creator places nothing; the other two branches always return a result with no instance.
        /// </summary>
        public OpeningCreationResult Provide(ElementPair item)
        {
            OpeningCreationResult rs = null;
            IOpeningInsertionData data = _insertionDataProvider.Provide(item);
            if (data != null && data.IsValid())
            {
                // SetOriginalPointAfterDimensions starts false here; PlaceInstanceInstance may set
                // it while the creator runs.
                rs = _openingCreator.Provide(new OpeningCreationData() { InsertionData = data, Pair = item });
            }
            else if (data != null)
            {
                // The data exists but failed IsValid, so its own status category and reason are
                // copied into the result.
                rs = new OpeningCreationResult() { CreationResultExcludeCategory = data.InsertionStatusCategory, CreationResultExcludeReason = data.InsertionStatus };
            }
            else
            {
                // Missing data is reported as Invalid with UnexpectedErrorOccured.
                rs = new OpeningCreationResult() { CreationResultExcludeCategory = Enums.ExcludeCategory.Invalid, CreationResultExcludeReason = Enums.ExcludeReason.UnexpectedErrorOccured };
            }
            return rs;
        }

        /// <summary>
        /// Rotating the instance by a certain angle.
        /// </summary>
        public static void RotateOpening(OpeningCreationData creationData, Element instance)
        {
            try
            {
                // Only family instances are rotated; any other element is left as it is, and
                // exceptions are caught and ignored.
                if (instance is FamilyInstance)
                {
                    // The axis is built from the insertion point and the insertion normal, so the
                    // instance turns about that normal.
                    Line axis = LineUtils.NewLineUnbound(creationData.InsertionData.InsertionPoint, creationData.InsertionData.InsertionPointNormal);
                    // The angle comes from AngleUtils.GetAngleOnPlane, given the instance's
                    // current FacingOrientation, HVonHost and the insertion normal, with fixed
                    // boolean flags.
                    double rotationAngle = AngleUtils.GetAngleOnPlane((instance as FamilyInstance).FacingOrientation, creationData.InsertionData.HVonHost, creationData.InsertionData.InsertionPointNormal, true, false, false);
                    ElementTransformUtils.RotateElement(instance.Document, instance.Id, axis, rotationAngle);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Computes the same angle as RotateOpening, but writes it to the rotate parameter named in
        /// GlobalParametersOpenings instead of moving the element; elements that are not family
        /// instances, and exceptions, are ignored.
        /// </summary>
        public static void SetRotationParameterOpening(OpeningCreationData creationData, Element instance)
        {
            try
            {
                if (instance is FamilyInstance)
                {
                    Line axis = LineUtils.NewLineUnbound(creationData.InsertionData.InsertionPoint, creationData.InsertionData.InsertionPointNormal);
                    double rotationAngle = AngleUtils.GetAngleOnPlane((instance as FamilyInstance).FacingOrientation, creationData.InsertionData.HVonHost, creationData.InsertionData.InsertionPointNormal, true, false, false);
                    ParameterUtils.SetParameterValue(instance, GlobalParametersOpenings.ParameterName_Rotate, rotationAngle);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Places a family symbol of family instance or wall into the document and makes their height and width dimensions into parameters.
        /// </summary>
        /// <returns>Creation of new instance or null if instance type is not support.</returns>
        public static Element PlaceInstanceInstance(CutDocumentManager docH, OpeningCreationData creationData, FamilySymbol oFamilySymbol)
        {
            FamilyInstance rs = null;

            try
            {
                // The host id the placed instance is expected to report; the final check compares
                // against it.
                ElementId oOriginalHost = creationData.InsertionData.InsertionReference.ElementId;
                // A host with a link instance lives in a linked model, so the reference is wrapped
                // as a link reference and the insertion point and WVonHost facing are mapped into
                // the main document.
                if (creationData.Pair.HostElement != null && creationData.Pair.HostElement.DocInfo != null && creationData.Pair.HostElement.DocInfo.LinkDocInst != null)
                {
                    Reference newHostRef = creationData.InsertionData.InsertionReference.CreateLinkReference(creationData.Pair.HostElement.DocInfo.LinkDocInst as RevitLinkInstance);
                    XYZ newInsertionPoint = creationData.Pair.HostElement.DocInfo.OfPointInMainDocument(creationData.InsertionData.InsertionPoint);
                    XYZ newFacing = creationData.Pair.HostElement.DocInfo.OfVectorInMainDocument(creationData.InsertionData.WVonHost);
                    // For a link reference, the expected host becomes the link reference's own
                    // ElementId.
                    oOriginalHost = newHostRef.ElementId;
                    rs = CreateFamilyInstanceUtils.NewFamilyInstance(oFamilySymbol.Document,
                        newHostRef,
                        newInsertionPoint,
                        newFacing,
                        oFamilySymbol); 
                }
                else
                {
                    // For a structural column datum, the point and facing are mapped by its
                    // SymbolGeometryTransform; any other datum uses the identity transform and
                    // leaves them unchanged.
                    Transform trForInst = (creationData.InsertionData.HostDatum as StructuralColumnDatumInfo)?.SymbolGeometryTransform ?? Transform.Identity;
                    rs = CreateFamilyInstanceUtils.NewFamilyInstance(oFamilySymbol.Document,
                        creationData.InsertionData.InsertionReference,
                        trForInst.OfPoint(creationData.InsertionData.InsertionPoint),
                        trForInst.OfVector(creationData.InsertionData.WVonHost),
                        oFamilySymbol); 
                }
                // Regeneration runs before Host is read, so the checks below see the document
                // state after creation.
                oFamilySymbol.Document.Regenerate();
                if (rs != null)
                {
                    // Unhosted placement: the instance is deleted and placement is retried at the
                    // nearest edge point of the host face. The flag records whether the retry got
                    // a host, which tells the creator to move the instance back to the insertion
                    // point after sizing.
                    if (rs.Host == null)
                    {
                        DocumentUtils.DeleteElement(oFamilySymbol.Document, rs);
                        oFamilySymbol.Document.Regenerate();
                        rs = TryInsertingByGeometryFromReference(docH, creationData, oFamilySymbol);
                        creationData.SetOriginalPointAfterDimensions = rs.Host != null;
                    }
                    // Still unhosted after the retry, so the instance is removed and null is
                    // returned.
                    if (rs.Host == null)
                    {
                        DocumentUtils.DeleteElement(oFamilySymbol.Document, rs);
                        rs = null;
                    }
                    else if (oOriginalHost != null && rs.Host.Id.IntegerValue != oOriginalHost.IntegerValue)
                    {
                        // Hosted by some element other than the expected one, so the instance is
                        // removed too; only openings on the intended host survive.
                        DocumentUtils.DeleteElement(oFamilySymbol.Document, rs);
                        rs = null;
                    }
                }
            }
            catch
            {
            }
            // Exceptions from any step are caught and ignored, and rs is returned as it was last
            // assigned.
            return rs;
        }

        /// <summary>
        /// Retries placement at the edge point of the referenced host face that lies nearest the
        /// insertion point, reusing the original reference and the WVonHost facing.
        /// </summary>
        private static FamilyInstance TryInsertingByGeometryFromReference(CutDocumentManager docH, OpeningCreationData creationData, FamilySymbol oFamilySymbol)
        {
            FamilyInstance rs = null;
            try
            {
                // The face is read from the host element's own geometry through the insertion
                // reference; a result that is not a face ends the retry with null.
                Face f = creationData.Pair.HostElement.oElement.GetGeometryObjectFromReference(creationData.InsertionData.InsertionReference) as Face;
                if (f != null)
                {
                    // Points along the face edges are the candidate placement positions; an empty
                    // list gives null.
                    var pts = FaceUtils.GetPointsOfFaceEadges(f);
                    if (!CollectionUtils.IsNullOrEmptyIList(pts))
                    {
                        Transform tr = (creationData.InsertionData.HostDatum as StructuralColumnDatumInfo)?.SymbolGeometryTransform ?? Transform.Identity;
                        // The insertion point is first mapped by the same column transform used on
                        // the main path, then snapped to the nearest candidate.
                        XYZ closesPt = tr.OfPoint(creationData.InsertionData.InsertionPoint).FindNearestPoint(pts);
                        if (closesPt != null)
                        {
                            Reference hostRef = creationData.InsertionData.InsertionReference;
                            XYZ facing = tr.OfVector(creationData.InsertionData.WVonHost);
                            var docInfo = creationData.Pair.HostElement.DocInfo;
                            if (docInfo != null && docInfo.LinkDocInst != null)
                            {
                                // The host is in a linked model, so the reference, the point and
                                // the facing vector are converted into main-document space.
                                hostRef = hostRef.CreateLinkReference(docInfo.LinkDocInst as RevitLinkInstance);
                                closesPt = docInfo.OfPointInMainDocument(closesPt);
                                facing = docInfo.OfVectorInMainDocument(creationData.InsertionData.WVonHost);
                            }
                            rs = CreateFamilyInstanceUtils.NewFamilyInstance(oFamilySymbol.Document,
                                hostRef,
                                closesPt,
                                facing,
                                oFamilySymbol);
                        }

                    }
                }

            }
            catch (Exception)
            {
            }


            // Null when the face, edge points or nearest point are missing, or when creation
            // throws before rs is assigned.
            return rs;
        }
    }
}
