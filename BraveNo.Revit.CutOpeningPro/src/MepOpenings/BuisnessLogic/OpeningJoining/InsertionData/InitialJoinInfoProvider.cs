/*
 * Builds the shared insertion data needed to join several openings into one. The first pair whose
 * host element exists becomes the host for the whole group. The location point of each paired
 * opening instance is collected. The host face and its normal come from the first opening whose
 * host face reference resolves. A level is chosen from the average elevation of the collected
 * points. The result is null when no host is found, when no location point is collected, or when
 * any step throws.
 */
using Autodesk.Revit.DB;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData
{
    public class InitialJoinInfoProvider : IValueProvider<List<ElementPair>, JoinOpeningInsertionData>
    {
        private CutDocumentManager _docH;
        public InitialJoinInfoProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public JoinOpeningInsertionData Provide(List<ElementPair> elementPairs)
        {
            // Stays null unless at least one location point is collected, so callers must handle a
            // null result.
            JoinOpeningInsertionData joinOpeningInsertionDataProvided = null;
            try
            {
                // Only the first pair with a resolvable host element defines the host; hosts of
                // later pairs are not compared or used.
                HostElement originalHostElement = elementPairs.Where(x => x.HostElement?.oElement != null).Select(x => x.HostElement).FirstOrDefault();
                if (originalHostElement != null)
                {
                    List<XYZ> openingsLocationPoints = new List<XYZ>();
                    Face hostElementFace = null;
                    Reference hostElementFaceReference = null;
                    XYZ nFace = null;
                    foreach (var elementPair in elementPairs)
                    {
                        if (elementPair != null && elementPair.oElement != null)
                        {
                            var opennigLp = elementPair.CurrentLP;
                            if (opennigLp != null)
                            {
                                openingsLocationPoints.Add(opennigLp);
                                // The face is resolved once, from the first opening whose host
                                // face reference yields a face; later openings only add their
                                // location points.
                                if (hostElementFace == null)
                                {
                                    hostElementFaceReference = (elementPair.oElement as FamilyInstance).HostFace;
                                    // For a host in a linked document, the instance's face
                                    // reference is converted with CreateReferenceInLink before it
                                    // is resolved against the host element.
                                    if (originalHostElement.DocInfo.LinkDocInst != null) hostElementFaceReference = hostElementFaceReference?.CreateReferenceInLink();
                                    if (hostElementFaceReference != null)
                                    {
                                        var f = originalHostElement.oElement.GetGeometryObjectFromReference(hostElementFaceReference) as Face;
                                        if (nFace == null) nFace = f.GetNormal();
                                        if (f != null) hostElementFace = f;
                                    }
                                }
                            }
                        }
                    }
                    if (!openingsLocationPoints.IsNullOrEmptyIList())
                    {
                        // Averages the Z values, e.g. points at Z 3 and Z 5 give 4, and that
                        // elevation picks the level for the joined opening.
                        var avrg = openingsLocationPoints.Sum(p => p.Z) / openingsLocationPoints.Count;
                        var l = LevelUtils.GetLevelByElevation(avrg, false, originalHostElement.oElement.Document, true);
                        // Pairs carries the full input list, including pairs that were skipped
                        // above for having no element or no location point.
                        joinOpeningInsertionDataProvided = new JoinOpeningInsertionData
                        {
                            FaceReference = hostElementFaceReference,
                            F = hostElementFace,
                            N = nFace,
                            L = l,
                            Host = new ElementAndDocInstance { E = originalHostElement.oElement, DocInst = originalHostElement.DocInfo?.LinkDocInst },
                            Pairs = elementPairs
                        };
                    }
                }
            }
            catch
            {

            }
            return joinOpeningInsertionDataProvided;
        }
    }
}
