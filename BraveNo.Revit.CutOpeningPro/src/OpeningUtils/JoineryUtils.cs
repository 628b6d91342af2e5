/*
 * Merges clusters of nearby openings into one larger opening instance, and splits merged openings
 * back into their members. JoinOpeningsByOffset gets clusters from GroupElementsForJoinByOffset.
 * It sends each cluster of two or more to JoinWindowDoorOpenings when every member is a window or
 * door, and to JoinOpenings otherwise. Both join methods gather corner points of the members, fit
 * one rectangle around them, then delete the members and place the replacement inside a
 * SubTransaction, storing the members as SubElementPairs of the result. The unjoin methods read
 * those SubElementPairs back, delete the merged instance and reinsert the members. Grouping reads
 * OpeningOutlineForJoin, which CalculateElementPairOutlineForJoinery sets, and the SubTransactions
 * need a transaction already open on the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using BraveNo.Geometry;
using BraveNo.Geometry.Comparers;
using BraveNo.ElementUtils;

using BraveNo.Utilities;

using BraveNo.Revit.CutOpeningPro.Models.Pair;

using BraveNo.ElementUtils.StorageClasses;

using BraveNo.GeometryAnalyzer.DataClasses;

using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.CutOpeningPro.Models;
using BraveNo.Revit.CutOpeningPro.Enums;

using GeometryUtils = BraveNo.ElementUtils.GeometryUtils.ElementGeometryBoundaryUtils;
using BraveNo.Utilities.Comparers;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;

namespace BraveNo.Revit.CutOpeningPro.OpeningUtils
{
    /// <summary>
    /// Holds no state: every member is static and works through its arguments and the Revit
    /// document reached from them.
    /// </summary>
    public class JoineryUtils
    {
        /// <summary>
        /// Join openings using offset. Return true if any joinery was successfull
        /// </summary>
        /// <param name="cutDocumentManager"></param>
        /// <param name="groupPairs"></param>
        /// <param name="offset"></param>
        /// <param name="createdOpenings">joined openings</param>
        /// <param name="joineryType">Rectangle or Circle openings, or Auto = base on passed pairs</param>
        /// <returns></returns>
        public static bool JoinOpeningsByOffset(
            CutDocumentManager cutDocumentManager,
            List<ElementPair> groupPairs,
            double offset, ref List<ElementPair> createdOpenings,
            JoineryType joineryType = JoineryType.Auto)
        {
            // Stays false unless at least one group yields a merged opening. Exceptions inside the
            // loop are swallowed, so false also covers a failure part way through.
            bool result = false;
            // A null manager or an empty list returns false without touching the document.
            if (cutDocumentManager != null && !CollectionUtils
                .IsNullOrEmptyIList(groupPairs))
            {
                try
                {
                    // Groups are computed once, up front, from the list as passed in. Later
                    // changes to groupPairs in the loop below do not regroup the remaining
                    // clusters.
                    List<List<ElementPair>> groups = GroupElementsForJoinByOffset(groupPairs, offset);

                    if (groups != null && groups.Count > 0)
                    {
                        foreach (List<ElementPair> group in groups)
                        {
                            // The grouping opens a list for every seed pair, including pairs with
                            // no neighbour, so empty lists are expected here. Lists of zero or one
                            // entry are skipped.
                            if (group != null
                                && group.Count > 1)
                            {
                                ElementPair createdOpening = null;

                                // The window/door path is taken only when every member has a
                                // window or door category. A single member of another category
                                // sends the whole group to JoinOpenings, which builds a generic
                                // rectangular opening.
                                if (group.All(x =>
                                (x.oElement != null
                                && x.oElement.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)
                                || (x.oElement != null
                                && x.oElement.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)))
                                {
                                    createdOpening = JoinWindowDoorOpenings(cutDocumentManager, group);
                                }
                                else
                                {
                                    createdOpening = JoinOpenings(cutDocumentManager, group);
                                }

                                // Both join methods return null when nothing was committed. In
                                // that case the group's members stay in the document and
                                // groupPairs is left unchanged for this group.
                                if (createdOpening != null)
                                {
                                    // createdOpenings may arrive null through ref. It is created
                                    // only when there is a result to add, so a caller passing null
                                    // gets null back if no group was joined.
                                    if (createdOpenings == null)
                                    {
                                        createdOpenings = new List<ElementPair>();
                                    }
                                    // The merged pair is passed into groupPairs through the ref
                                    // overload before the next group is joined.
                                    ModelDataAnalyzerOld
                                        .UpdateElementPairEntries(new List<ElementPair>()
                                                { createdOpening }, ref groupPairs);
                                    // createdOpenings collects the merged pairs in group order.
                                    // Their members are reachable through SubElementPairs.
                                    createdOpenings.Add(createdOpening);
                                    result = true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Check whether any group of pairs can be joined within the offset
        /// </summary>
        public static bool CheckIfJoinAvailable(
            List<ElementPair> groupPairs,
            double offset)
        {
            // Runs the same grouping as JoinOpeningsByOffset and reads the result without changing
            // the document.
            if (!CollectionUtils
                .IsNullOrEmptyIList(groupPairs))
            {
                try
                {
                    List<List<ElementPair>> groups = GroupElementsForJoinByOffset(groupPairs, offset);

                    if (groups != null && groups.Count > 0)
                    {
                        foreach (List<ElementPair> group in groups)
                        {
                            if (group != null
                                && group.Count > 1)
                            {
                                // The first group with two or more pairs is enough, so the
                                // remaining groups are not inspected.
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // An empty list, a grouping exception or groups of size one or zero all give false.
            return false;
        }

        /// <summary>
        /// Group pairs whose outlines intersect within the offset
        /// </summary>
        /// <param name="groupPairs"></param>
        /// <param name="offset"></param>
        public static List<List<ElementPair>> GroupElementsForJoinByOffset(
            List<ElementPair> groupPairs, double offset)
        {
            // collectedPairs holds every pair already placed in a group, matched with
            // ElementPairUtils.IsEqual rather than by reference. This keeps a pair from being
            // placed in two groups.
            List<ElementPair> collectedPairs = new List<ElementPair>();
            // groups and groupsOnlyOverlaps receive the same additions in step. The list in groups
            // is searched while a cluster grows, and groupsOnlyOverlaps is what the method
            // returns.
            List<List<ElementPair>> groups = new List<List<ElementPair>>();
            List<List<ElementPair>> groupsOnlyOverlaps = new List<List<ElementPair>>();

            // Walks the list from its end to its start. A pair not yet collected seeds a new
            // cluster and is compared only with pairs that come before it in the list.
            for (int i = groupPairs.Count - 1; i >= 0; i--)
            {
                if (!collectedPairs.Any(x => ElementPairUtils.IsEqual(x, groupPairs[i])))
                {
                    collectedPairs.Add(groupPairs[i]);
                    // A list is opened for the seed before any neighbour is found. A seed with no
                    // neighbour therefore leaves an empty list in the result, because the seed
                    // itself is added only with its first neighbour.
                    groups.Add(new List<ElementPair>());
                    groupsOnlyOverlaps.Add(new List<ElementPair>());
                    ElementPair firstPair = groupPairs[i];

                    // Candidates are visited once each, from the seed's index down to zero. A
                    // candidate that fails here is not revisited after the cluster grows.
                    for (int k = i - 1; k >= 0; k--)
                    {
                        ElementPair secondTuple = groupPairs[k];
                        // Pairs already taken by this or an earlier cluster are skipped, whichever
                        // seed took them.
                        if (collectedPairs.Any(x => ElementPairUtils.IsEqual(x, secondTuple)))
                        {
                            continue;
                        }
                        // An exception while comparing one candidate, such as a null outline
                        // dereferenced below, is caught and skips only that candidate.
                        try
                        {
                            ElementPair intersectingCut = null;
                            // While the cluster is empty, the seed is tested directly. It first
                            // tests full containment of one bounding outline in the other at zero
                            // tolerance, then overlap of the join outlines or the bounding
                            // outlines within offset.
                            if (groups[groups.Count - 1].Count == 0)
                            {
                                if (firstPair.BBoxOutline.ContainsOtherOutline(
                                    secondTuple.BBoxOutline, 0)
                                    || secondTuple.BBoxOutline.ContainsOtherOutline(
                                    firstPair.BBoxOutline, 0))
                                {
                                    intersectingCut = firstPair;
                                }
                                else if (firstPair.OpeningOutlineForJoin.Intersects(
                                    secondTuple.OpeningOutlineForJoin, offset)
                                    || firstPair.BBoxOutline.Intersects(
                                        secondTuple.BBoxOutline, offset))
                                {
                                    intersectingCut = firstPair;
                                }
                            }
                            else
                            {
                                // Once the cluster has members, the candidate is tested only
                                // against the members' join outlines. Clusters chain this way: for
                                // list [C, B, A], seed A takes B, then C joins through B even if C
                                // is far from A. For list [B, C, A] with the same distances, seed
                                // A tests C first and fails, then takes B, and C ends alone
                                // because it is not retested.
                                intersectingCut = groups[groups.Count - 1].Where(x =>
                                x.OpeningOutlineForJoin.Intersects(
                                    secondTuple.OpeningOutlineForJoin, offset))
                                    .Select(x => x).FirstOrDefault();
                            }

                            // A null match means the candidate is out of reach of this cluster. It
                            // remains available as a seed or candidate for later clusters.
                            if (intersectingCut != null)
                            {
                                // The seed enters the cluster together with its first neighbour.
                                // Later matches find it already present and do not add it again.
                                if (!groups[groups.Count - 1].Any(x =>
                                                ElementPairUtils.IsEqual(x, intersectingCut)))
                                {
                                    groups[groups.Count - 1].Add(intersectingCut);
                                    // The seed is added to both lists so that the returned list
                                    // starts with the seed, followed by its neighbours in
                                    // descending index order.
                                    groupsOnlyOverlaps[groupsOnlyOverlaps.Count - 1].Add(intersectingCut);
                                    collectedPairs.Add(intersectingCut);
                                }
                                // The candidate is added to the group, and the inner loop still
                                // runs. Pairs already taken by this or an earlier group are
                                // skipped before they are compared.
                                groups[groups.Count - 1].Add(secondTuple);
                                groupsOnlyOverlaps[groupsOnlyOverlaps.Count - 1].Add(secondTuple);
                                collectedPairs.Add(secondTuple);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Example of the result for a list of four pairs where only the last two touch: one
            // list holding those two, then empty lists for the seeds that found no neighbour.
            return groupsOnlyOverlaps;
        }

        /// <summary>
        /// Create openings based on list of pairs
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public static ElementPair JoinWindowDoorOpenings(
            CutDocumentManager docManager,
            List<ElementPair> openings)
        {
            // Stays null unless a replacement instance is created and the join sub-transaction is
            // committed.
            ElementPair elementPair = null;
            SubTransaction subtransJoin = null;
            if (docManager != null
                && !CollectionUtils.IsNullOrEmpty(openings)
                && openings.Count > 0)
            {
                try
                {
                    // The host is taken from the first member that has one. The new instance is
                    // placed on this one host, whatever hosts the other members have.
                    Element host =
                              openings
                              .Where(x => x.HostElement != null
                              && x.HostElement.oElement != null)
                              .Select(x => x.HostElement.oElement).FirstOrDefault();

                    List<ElementPair> subPairs = new List<ElementPair>();
                    List<Element> elementsToDelete = new List<Element>();
                    List<XYZ> woCutsPoints = new List<XYZ>();
                    List<XYZ> allPoints = new List<XYZ>();
                    List<Level> levels = new List<Level>();

                    // Width and height directions come from the first member. When missing, width
                    // is read from the first member's host location curve and height becomes the
                    // global Z axis.
                    XYZ widthVector = openings[0].WidthVector?.XYZ;
                    XYZ heightVector = openings[0].HeightVector?.XYZ;
                    if (widthVector == null)
                    {
                        widthVector = openings[0].HostElement.oElement.GetVectorOfElementLocationCurve();
                    }
                    if (heightVector == null)
                    {
                        heightVector = XYZ.BasisZ;
                    }

                    // Members without an element are skipped: they add no corners, are not deleted
                    // and are not kept as sub-pairs.
                    foreach (ElementPair elementPairTuple in openings)
                    {
                        if (elementPairTuple != null
                            && elementPairTuple.oElement != null)
                        {
                            Element oElement = elementPairTuple.oElement;

                            #region base data

                            XYZ locationPoint = oElement.GetLocationPointPoint();
                            allPoints.Add(locationPoint);

                            // A member that is itself a merged opening adds its own members
                            // instead of itself. SubElementPairs thus stays one level deep when
                            // merged openings are merged again.
                            if (!CollectionUtils
                                .IsNullOrEmpty(elementPairTuple.SubElementPairs))
                            {
                                subPairs.AddRange(elementPairTuple.SubElementPairs);
                            }
                            else
                            {
                                subPairs.Add(elementPairTuple);
                            }

                            // Each member with an element is queued for deletion. The queue also
                            // feeds the choice of template family below.
                            elementsToDelete.Add(oElement);

                            Level level = LevelUtils.GetLevel(oElement);
                            if (level != null)
                            {
                                levels.Add(level);
                            }

                            #endregion

                            // Corners come from the family's extracted width and height, laid out
                            // around its outline midpoint on the plane through its location point.
                            List<XYZ> woCutsSubPoints = JoineryUtils
                                .GetFourPointsOfOpeningByExtractedDimensions(
                                oElement as FamilyInstance, widthVector, heightVector);
                            if (woCutsSubPoints.Count > 0)
                            {
                                woCutsPoints.AddRange(woCutsSubPoints);
                            }
                        }
                    }

                    #region JoinedUsingWindow/Door Dimentions

                    // GetMostDistantPoints takes the extreme corners along the width direction and
                    // along Z. Left and right give the horizontal span, and bottom and top give
                    // the vertical span.
                    BraveNo.ElementUtils.GeometryUtils.MostDistantPointsInView mostDistantPointsInView = GeometryUtils
                        .GetMostDistantPoints(woCutsPoints, widthVector, XYZ.BasisZ);

                    // Both ends are dropped to the bottom elevation, so their distance is
                    // horizontal only. Example: left (0,0,1), right (3,0,1.5), bottom Z 0 and top
                    // Z 2.5 give minWoCut (0,0,0) and maxWoCut (3,0,0), so the width is 3.
                    XYZ minWoCut = new XYZ(mostDistantPointsInView.Left.X,
                        mostDistantPointsInView.Left.Y,
                        mostDistantPointsInView.Bottom.Z);
                    XYZ maxWoCut = new XYZ(mostDistantPointsInView.Right.X,
                        mostDistantPointsInView.Right.Y,
                        mostDistantPointsInView.Bottom.Z);

                    // minWoTopCut is directly above minWoCut at the top elevation. In the example
                    // it is (0,0,2.5), so the height is 2.5.
                    XYZ minWoTopCut = new XYZ(mostDistantPointsInView.Left.X,
                        mostDistantPointsInView.Left.Y,
                        mostDistantPointsInView.Top.Z);

                    docManager.CurrentProjectDocument.Regenerate();

                    double widthWoCut = minWoCut.DistanceTo(maxWoCut);
                    double heigthWoCut = minWoTopCut.DistanceTo(minWoCut);

                    #endregion

                    #region OpeningJoin

                    // The insertion point is the midpoint of the bottom edge of the combined span,
                    // not the centre of the span.
                    XYZ closeSolidMiddlePoint =
                        PointUtils.GetMiddlePoint(minWoCut, maxWoCut);

                    // The template is chosen in this order: a door with a Bottom Offset parameter,
                    // then any member with Bottom Offset, then any door, then the first member.
                    FamilyInstance familyInstanceClosestWindowDoor = elementsToDelete
                        .Find(x => x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors
                        && x.GetMultiLanguageParameter("Bottom Offset") != null) as FamilyInstance;

                    if (familyInstanceClosestWindowDoor == null)
                    {
                        familyInstanceClosestWindowDoor = elementsToDelete
                            .Find(x => x.GetMultiLanguageParameter("Bottom Offset") != null) as FamilyInstance;

                        if (familyInstanceClosestWindowDoor == null)
                        {
                            familyInstanceClosestWindowDoor =
                                (elementsToDelete
                                .Find(x => x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                                ??
                                elementsToDelete.FirstOrDefault()) as FamilyInstance;
                        }
                    }

                    // GetOpeningSymbol receives the template's symbol together with the combined
                    // width and height. The symbol it returns is the one placed.
                    FamilySymbol familySymbolClosestWindowDoor = familyInstanceClosestWindowDoor.Symbol;
                    FamilySymbol familySymbolOpening = ElementPair
                        .GetOpeningSymbol(docManager.CurrentProjectDocument,
                        familySymbolClosestWindowDoor, widthWoCut, heigthWoCut);

                    // The originals are deleted before the replacement is created. If creation
                    // fails, the deletion is rolled back.
                    subtransJoin = new SubTransaction(docManager.CurrentProjectDocument);
                    subtransJoin.Start();
                    DocumentUtils.DeleteElements(elementsToDelete, docManager.CurrentProjectDocument);
                    FamilyInstance newFamilyInstance = null;

                    try
                    {
                        // The nested SubTransaction covers creation and the first repositioning. A
                        // failure there is rolled back without yet undoing the outer deletion, and
                        // newFamilyInstance decides below whether the outer scope commits.
                        SubTransaction subtransDoorWindow = new SubTransaction(docManager.CurrentProjectDocument);
                        subtransDoorWindow.Start();

                        try
                        {
                            newFamilyInstance = ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils
                            .NewFamilyInstance(docManager.CurrentProjectDocument,
                            closeSolidMiddlePoint, familySymbolOpening, host,
                            LevelUtils.Level(host), StructuralType.NonStructural);

                            try
                            {
                                // After the zero move, the location point is set back to the
                                // computed bottom-edge midpoint.
                                TransformationUtils.MoveElement(newFamilyInstance, XYZ.Zero, true);
                                (newFamilyInstance.Location as LocationPoint).Point = closeSolidMiddlePoint;
                                subtransDoorWindow.Commit();
                            }
                            catch
                            {
                                subtransDoorWindow.RollBack();
                            }
                        }
                        catch
                        {
                            // RollBack is valid only on a started SubTransaction, hence the status
                            // check before calling it.
                            if (subtransDoorWindow.GetStatus() == TransactionStatus.Started)
                            {
                                subtransDoorWindow.RollBack();
                            }
                        }

                        if (newFamilyInstance != null)
                        {
                            try
                            {
                                // Flipping facing twice leaves the facing as it was.
                                // FlipFacingIfNeeded then sets the final facing against the host
                                // read as a Wall.
                                TransformationUtils.MoveElement(newFamilyInstance, XYZ.Zero, true);
                                docManager.RegenerateDocument();
                                newFamilyInstance.flipFacing();
                                newFamilyInstance.flipFacing();
                                StructuralOpeningUtils.FlipFacingIfNeeded(newFamilyInstance, host as Wall);
                            }
                            catch
                            {
                            }
                            // Nominal and rough sizes both receive the combined width and height.
                            // These calls sit outside the inner try, so a failure skips the
                            // remaining sets but still leads to the commit below.
                            newFamilyInstance.SetParameterValue(BuiltInParameter.FAMILY_HEIGHT_PARAM, heigthWoCut);
                            newFamilyInstance.SetParameterValue(BuiltInParameter.FAMILY_WIDTH_PARAM, widthWoCut);
                            newFamilyInstance.SetParameterValue(BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM, heigthWoCut);
                            newFamilyInstance.SetParameterValue(BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM, widthWoCut);
                        }
                    }
                    catch
                    {

                    }

                    #endregion

                    // A created instance commits the outer SubTransaction, which keeps the
                    // deletion. Otherwise the rollback restores the deleted members.
                    if (newFamilyInstance != null)
                    {
                        ElementTransformUtils.MoveElement(docManager.CurrentProjectDocument,
                            newFamilyInstance.Id, XYZ.Zero);
                        ElementPair resultOpeningInfo = new ElementPair(newFamilyInstance, host)
                        {
                            PairStateType = ElementChangeType.None,
                            FamilyAndType = newFamilyInstance.GetFamilyAndTypeName(),
                            oElement = newFamilyInstance,
                            GUID = newFamilyInstance.UniqueId,
                            Id = newFamilyInstance.Id.IntegerValue
                        };

                        // Members are reset before being stored on the result. UnjoinOpening and
                        // UnjoinStructuralOpening later read them back from SubElementPairs.
                        subPairs.ForEach(x =>
                        {
                            x.ResetOpening();
                        });
                        resultOpeningInfo.SubElementPairs = subPairs;

                        subtransJoin.Commit();
                        elementPair = resultOpeningInfo;
                    }
                    else
                    {
                        subtransJoin.RollBack();
                    }
                }
                catch
                {
                    // An exception after the outer SubTransaction has started rolls it back, so
                    // the deleted members return and the method gives null.
                    if (subtransJoin != null && subtransJoin.GetStatus() == TransactionStatus.Started)
                    {
                        subtransJoin.RollBack();
                    }
                }
            }
            return elementPair;
        }

        /// <summary>
        /// Create openings based on list of pairs
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        public static ElementPair JoinOpenings(
            CutDocumentManager docManager,
            List<ElementPair> openings)
        {
            ElementPair elementPair = null;
            SubTransaction subtransJoin = null;
            if (docManager != null
                && !CollectionUtils.IsNullOrEmpty(openings)
                && openings.Count > 0)
            {
                try
                {
                    // The host is taken from the first member that has one. The replacement is
                    // placed on or beside this host alone.
                    Element host =
                              openings
                              .Where(x => x.HostElement != null
                              && x.HostElement.oElement != null)
                              .Select(x => x.HostElement.oElement).FirstOrDefault();

                    List<ElementPair> subPairs = new List<ElementPair>();
                    List<Element> elementsToDelete = new List<Element>();

                    // Each member whose depth can be read overwrites this, so the last readable
                    // member sets the depth of the merged opening.
                    double depth = 1.3123359580052494d; //400mm in feet

                    // hostFace and normal are set from members hosted on a planar face. The last
                    // such member wins, and both stay null when no member is face-hosted.
                    Face hostFace = null;
                    XYZ normal = null;

                    List<XYZ> closedCutsPoints = new List<XYZ>();
                    List<XYZ> woCutsPoints = new List<XYZ>();
                    List<Level> levels = new List<Level>();

                    // The plane is built from the first member that reaches the block below. It
                    // later gives the axes of the combined rectangle, the cut-offset measure and
                    // the slope corners.
                    Plane plane = null;

                    foreach (ElementPair elementPairTuple in openings)
                    {
                        if (elementPairTuple != null
                            && elementPairTuple.oElement != null)
                        {
                            Element oElement = elementPairTuple.oElement;
                            XYZ locationPoint = oElement.GetLocationPointPoint();

                            #region base data

                            try
                            {
                                depth = oElement.GetMultiLanguageParameter(
                                    GlobalParametersOpenings.ParameterName_Depth)
                                    .GetParameterValueAsDoubleNotNullable();
                                // A member that is not a FamilyInstance, or whose host face is not
                                // planar, leaves hostFace and normal unchanged. The catch also
                                // absorbs a null host.
                                if (host.GetGeometryObjectFromReference(
                                    ((FamilyInstance)oElement).HostFace)
                                is PlanarFace planarFace)
                                {
                                    normal = planarFace.FaceNormal;
                                    // The first face returned for the planar face becomes
                                    // hostFace. Its Reference decides below whether the new
                                    // instance is placed on a face.
                                    hostFace = BraveNo.Revit.Extentions.ExplodeWall.NewWallInformation
                                        .GetFacesWithReferences(host, new List<Face>() { planarFace },
                                        null)[0];
                                    PlaneUtils.NewPlane(planarFace.FaceNormal,
                                        planarFace.Origin);
                                }

                            }
                            catch
                            {
                            }

                            if (plane
                                == null)
                            {
                                XYZ facing =
                                    oElement
                                    .GetFacingOrientation();
                                if (host != null && host.Category != null)
                                {
                                    // For hosts in the manager's host categories that are not
                                    // walls, facing is replaced by global Z, so the plane lies
                                    // horizontally.
                                    if (docManager.HostCategories.Any(c => c
                                        == host.Category.Id.IntegerValue)
                                      && host.Category.Id.IntegerValue
                                      != (int)BuiltInCategory.OST_Walls)
                                    {
                                        facing =
                                        XYZ.BasisZ;
                                    }
                                }
                                if (facing
                                    != null)
                                {
                                    plane = PlaneUtils
                                    .NewPlane(facing,
                                    oElement.GetLocationPointPoint());

                                    XYZ handV =
                                            oElement.GetHandOrientation();

                                    plane = PlaneUtils
                                        .NewPlane(facing,
                                        locationPoint);

                                    // Axis preference for the plane: first the pair's stored
                                    // height and width vectors, else facing crossed with hand
                                    // orientation, else the facing-only plane built just above.
                                    // Height is passed first; JoinRectangles and
                                    // GetFourPointsOfOpening measure height along XVec and width
                                    // along YVec.
                                    if (elementPairTuple.WidthVector != null
                                        && elementPairTuple.HeightVector != null)
                                    {
                                        plane = PlaneUtils
                                            .NewPlane(elementPairTuple.HeightVector.GetXYZ(),
                                        elementPairTuple.WidthVector.GetXYZ(), locationPoint);
                                    }
                                    else if (handV != null)
                                    {
                                        plane = PlaneUtils
                                            .NewPlane(facing.CrossProduct(handV),
                                            handV, locationPoint);
                                    }
                                }
                            }

                            // As in JoinWindowDoorOpenings, a merged member contributes its own
                            // members, so SubElementPairs stays one level deep.
                            if (!CollectionUtils
                                .IsNullOrEmpty(elementPairTuple.SubElementPairs))
                            {
                                subPairs.AddRange(elementPairTuple.SubElementPairs);
                            }
                            else
                            {
                                subPairs.Add(elementPairTuple);
                            }

                            elementsToDelete.Add(oElement);

                            Level level = LevelUtils.GetLevel(oElement);
                            if (level != null)
                            {
                                levels.Add(level);
                            }

                            // The host plane for the corners comes from the pair, or else from the
                            // first of its members that yields one. A null plane lets
                            // GetFourPointsOfOpening build one from the element's own orientation.
                            Plane forOpeningPlane = elementPairTuple.GetHostPlane(locationPoint, false);
                            if (forOpeningPlane == null
                                && !CollectionUtils.IsNullOrEmpty(elementPairTuple.SubElementPairs))
                            {
                                foreach (ElementPair subPair in elementPairTuple.SubElementPairs)
                                {
                                    forOpeningPlane = subPair.GetHostPlane(locationPoint, false);
                                    if (forOpeningPlane != null)
                                    {
                                        break;
                                    }
                                }
                            }

                            #endregion

                            // Corners are gathered twice. The set with cut offset gives the outer
                            // rectangle of the merged cut, the set without it gives the bare size,
                            // and the gap between the two sets gives cutOffset below.
                            List<XYZ> closedCutsSubPoints = JoineryUtils
                                .GetFourPointsOfOpening(oElement, true, forOpeningPlane);
                            if (closedCutsSubPoints.Count > 0)
                            {
                                closedCutsPoints.AddRange(closedCutsSubPoints);
                            }

                            List<XYZ> woCutsSubPoints = JoineryUtils
                                .GetFourPointsOfOpening(oElement, false, forOpeningPlane);
                            if (woCutsSubPoints.Count > 0)
                            {
                                woCutsPoints.AddRange(woCutsSubPoints);
                            }
                        }
                    }

                    #region JoinedUsingWindow/Door Dimentions

                    // The bare rectangle comes from JoinRectangles. For wall hosts,
                    // JoinRectanglesWall measures along the wall line instead, and JoinRectangles
                    // is used again when it returns null or a zero side.
                    double width1 = 0d;
                    double heigth1 = 0d;
                    XYZ woCutMin = null;
                    XYZ woCutMax = null;
                    JoineryUtils.JoinRectangles(woCutsPoints, plane,
                        out width1, out heigth1, out woCutMin, out woCutMax);
                    if (host is Wall)
                    {
                        XYZ woCutMedVector = JoineryUtils.JoinRectanglesWall(host, woCutsPoints,
                        plane, out width1, out heigth1, out woCutMin, out woCutMax);
                        if (woCutMedVector == null
                            || width1.IsDoublesEqual(0d)
                            || heigth1.IsDoublesEqual(0d))
                        {
                            JoineryUtils.JoinRectangles(woCutsPoints, plane,
                                out width1, out heigth1, out woCutMin, out woCutMax);
                        }
                    }
                    #endregion

                    #region CloseJoinedDimentions

                    double width2 = 0d;
                    double heigth2 = 0d;
                    XYZ minCut = null;
                    XYZ maxCut = null;

                    // The same fitting is applied to the corners that include the cut offset. The
                    // returned centre is the insertion point of the new instance.
                    XYZ closeSolidMedVector = JoineryUtils.JoinRectangles(closedCutsPoints, plane,
                        out width2, out heigth2, out minCut, out maxCut);
                    if (host is Wall)
                    {
                        closeSolidMedVector = JoineryUtils.JoinRectanglesWall(host, closedCutsPoints,
                        plane, out width2, out heigth2, out minCut, out maxCut);
                        if (closeSolidMedVector == null
                            || width2.IsDoublesEqual(0d)
                            || heigth2.IsDoublesEqual(0d))
                        {
                            closeSolidMedVector = JoineryUtils.JoinRectangles(closedCutsPoints, plane,
                                out width2, out heigth2, out minCut, out maxCut);
                        }
                    }

                    // GetMinCutOffset gives the smallest axis gap between matching corners of the
                    // outer and bare rectangles. If members have different cut offsets, the
                    // smallest gap is applied to the whole merged opening.
                    double cutOffset = JoineryUtils.GetMinCutOffset(minCut, maxCut,
                        woCutMin, woCutMax, plane);

                    // The outer size minus twice the offset is the size written to the family.
                    // Example: an outer width of 3.2 with cutOffset 0.1 gives a width of 3.0, and
                    // cutOffset is written separately.
                    width2 = width2 - (2 * cutOffset);
                    heigth2 = heigth2 - (2 * cutOffset);

                    // The level is looked up from the elevation of the rectangle's centre.
                    Level goodLevel = GetGoodLevel(
                               docManager.CurrentProjectDocument, levels, closeSolidMedVector);

                    FamilySymbol familySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(
                        docManager.CurrentProjectDocument,
                        OpeningShape.Rectangle);

                    #endregion

                    // reference is read from the face found while scanning the members, and is
                    // null when no member was face-hosted.
                    Reference reference = hostFace?.Reference;

                    // Deletion of the members and creation of the replacement share one
                    // SubTransaction. It is committed only if an instance results, so a failed
                    // creation brings the members back.
                    subtransJoin = new SubTransaction(docManager.CurrentProjectDocument);
                    subtransJoin.Start();
                    DocumentUtils.DeleteElements(elementsToDelete, docManager.CurrentProjectDocument);
                    FamilyInstance familyInstance = null;
                    // Without a host face, the instance is placed on the host at the chosen level.
                    // Otherwise it is placed on the face reference at the rectangle's centre.
                    if (hostFace == null)
                    {
                        familyInstance = ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils
                        .NewFamilyInstance(docManager.CurrentProjectDocument,
                        closeSolidMedVector, familySymbol,
                        host, goodLevel, StructuralType.NonStructural);
                        if (familyInstance != null)
                        {
                            // Elevation is stored relative to the chosen level. Example: a centre
                            // Z of 12.5 on a level at 10 gives 2.5.
                            familyInstance.SetParameterValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM,
                                (closeSolidMedVector.Z - goodLevel.Elevation));
                        }
                    }
                    else if (hostFace.Reference != null)
                    {
                        familyInstance = ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils
                        .NewFamilyInstance(docManager.CurrentProjectDocument,
                        hostFace.Reference, closeSolidMedVector,
                        XYZ.Zero, familySymbol);
                    }
                    else
                    {
                        familyInstance = ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils
                        .NewFamilyInstance(docManager.CurrentProjectDocument,
                        reference, closeSolidMedVector,
                        XYZ.Zero, familySymbol);
                    }

                    if (familyInstance != null)
                    {
                        ElementTransformUtils.MoveElement(docManager.CurrentProjectDocument,
                        familyInstance.Id, XYZ.Zero);

                        // h receives the bare height and b the bare width. GetFourPointsOfOpening
                        // reads these same parameters back when this opening is measured later.
                        familyInstance.SetParameterValue(GlobalParametersOpenings.h_ParameterName,
                            heigth2);

                        familyInstance.SetParameterValue(GlobalParametersOpenings.b_ParameterName,
                            width2);

                        // These parameters are dereferenced without null checks. A family lacking
                        // any of them throws here, the deletion of the originals is rolled back,
                        // and the method returns null.
                        Parameter parameterCutOffset = familyInstance
                                    .GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                        Parameter parameterDepthOffset = familyInstance
                                    .GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);
                        Parameter parameterDepth = familyInstance
                                    .GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);

                        parameterCutOffset.SetParameterValue(cutOffset);
                        parameterDepth.SetParameterValue(depth);

                        // The depth offset is the largest DepthOffset among the members. Example:
                        // members at 0.05 and 0.2 give 0.2.
                        double depthOffset = subPairs.Max(x => x.DepthOffset);

                        parameterDepthOffset.SetParameterValue(depthOffset);

                        // The result pair records the new instance, its host and the bare
                        // dimensions, with height as Dim1 and width as Dim2.
                        ElementPair resultOpeningInfo = new ElementPair(familyInstance, host)
                        {
                            PairStateType = ElementChangeType.None,
                            oElement = familyInstance,
                            GUID = familyInstance.UniqueId,
                            FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(familyInstance),
                            Id = familyInstance.Id.IntegerValue,
                            Dimentions = new Models.Dimensions.DimensionsInfo()
                            {
                                Dim1 = heigth2,
                                Dim2 = width2,
                            },
                        };
                        // InsertedDimentions, CutOffset and DepthOffset start equal to the values
                        // just written to the family.
                        resultOpeningInfo.InsertedDimentions = resultOpeningInfo.Dimentions;
                        resultOpeningInfo.CutOffset = cutOffset;
                        resultOpeningInfo.DepthOffset = depthOffset;

                        // CalculatedInsertPoint keeps the computed centre, while InsertedPoint
                        // reads the location of the placed instance.
                        resultOpeningInfo.CalculatedInsertPoint = new XYZPoint(closeSolidMedVector);
                        resultOpeningInfo.InsertedPoint = new XYZPoint(familyInstance.GetLocationPointPoint());

                        // The location line passes through the instance's location point. It runs
                        // along facing crossed with hand orientation, or along global Z for
                        // non-wall host categories, and LengthenLine then receives 20 for each
                        // end.
                        XYZ loc1 = familyInstance.GetLocationPointPoint();
                        XYZ loc2 = loc1 + familyInstance.FacingOrientation.GetCrossProduct(familyInstance.HandOrientation).Normalize() * 1d;
                        if (host != null && host.Category != null &&
                                    docManager.HostCategories.Any(c => c == host.Category.Id.IntegerValue)
                                && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
                        {
                            loc2 = loc1 + XYZ.BasisZ * 1d;
                        }
                        LineUtils.LengthenLine(ref loc1, ref loc2, 20d, 20d);

                        resultOpeningInfo.CuttingElement.LocationLine = new LinePoints(loc1, loc2);
                        // Export parameters are those the members have in common. The cut category
                        // name comes from the first member.
                        resultOpeningInfo.CuttingElement.ExportParameters = ElementPairUtils.
                            GetCommonExportParameters(subPairs);
                        resultOpeningInfo.CuttingElement.CutCategoryName = subPairs[0].CuttingElement.CutCategoryName;

                        // Marking values are collected without duplicates, then sorted with
                        // AlphanumComparatorFast and joined with ", ". Example: members marked A1,
                        // A1 and B2 give two entries.
                        List<string> markings = new List<string>();
                        foreach (ElementPair subP in subPairs)
                        {
                            if (!markings.Any(x => x == subP.MarkingValue))
                            {
                                markings.Add(subP.MarkingValue);
                            }
                        }
                        if (!CollectionUtils
                            .IsNullOrEmptyIList(markings))
                        {
                            markings.Sort(new AlphanumComparatorFast<string>(false));
                            resultOpeningInfo.MarkingValue = string.Join(", ", markings);
                        }

                        // The config name is copied from the first member. MEP system data and the
                        // elevation system and type are derived from all the members.
                        resultOpeningInfo.ProcessedByConfigName = subPairs[0].ProcessedByConfigName;
                        ElementPairUtils.CollectMepSystemsData(subPairs, resultOpeningInfo);
                        ElementPairUtils.DefineElevetionCalculationSystemAndTypeBySubPairs(resultOpeningInfo, subPairs);

                        resultOpeningInfo.CurrentElementForm = OpeningShape.Rectangle;
                        resultOpeningInfo.ElementForm = OpeningShape.Rectangle;

                        subPairs.ForEach(x =>
                        {
                            x.ResetOpening();
                        });
                        resultOpeningInfo.SubElementPairs = subPairs;

                        // The members' common export parameters are written to the family before
                        // the assignments below run.
                        CutDocumentManager.WriteParamsToElement(familyInstance,
                            resultOpeningInfo.CuttingElement.ExportParameters);

                        // Assignments here are best-effort: a failure skips the remaining ones,
                        // but the opening is still committed below.
                        try
                        {
                            resultOpeningInfo.AssignShapeValue(docManager.UiApp);
                            resultOpeningInfo.AssignMarkingValue(docManager.UiApp);

                            docManager.RegenerateDocument();

                            string error = string.Empty;
                            resultOpeningInfo.CalculateElevation(docManager.UiApp,
                                out error);
                            resultOpeningInfo.AssignDateCreated(docManager.UiApp);
                            resultOpeningInfo.AssignUserName(docManager.UiApp);
                            resultOpeningInfo.AssignShapeValue(docManager.UiApp);
                            resultOpeningInfo.AssignHostSharedParameter();
                            resultOpeningInfo.AssignConfigName(docManager.UiApp);
                            resultOpeningInfo.AssignMepSystemDataParameters();
                            resultOpeningInfo.CopyHostParameters();
                        }
                        catch
                        {
                        }

                        try
                        {
                            // Runs only for non-wall host categories. The rotation and slope step
                            // below also needs a planar host face found while scanning the
                            // members.
                            if (host != null && host.Category != null &&
                            docManager.HostCategories.Contains(host.Category.Id.IntegerValue)
                            && host.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
                            {
                                List<XYZ> slopePoints = new List<XYZ>()
                                {
                                    minCut,    maxCut
                                };

                                // These lines run from minCut along X and Y and from maxCut along
                                // X and Y. Their crossings give the two remaining corners of the
                                // rectangle.
                                Line minCutLineX = LineUtils.NewLine(minCut, plane.XVec);
                                Line minCutLineY = LineUtils.NewLine(minCut, plane.YVec);
                                Line maxCutLineX = LineUtils.NewLine(maxCut, plane.XVec);
                                Line maxCutLineY = LineUtils.NewLine(maxCut, plane.YVec);

                                // leftTop is where the X line through minCut meets the Y line
                                // through maxCut, and rightBot the reverse. With min (0,0) and max
                                // (2,1) on X and Y axes, they are (2,0) and (0,1).
                                XYZ leftTop = minCutLineX
                                    .GetCurvesIntersectionPoint(maxCutLineY);
                                XYZ rightBot = minCutLineY
                                    .GetCurvesIntersectionPoint(maxCutLineX);

                                slopePoints.Add(leftTop);
                                slopePoints.Add(rightBot);

                                if (hostFace != null)
                                {
                                    // The instance is rotated about the line through the centre
                                    // along the face normal. The angle is the one from its facing
                                    // to the slope vector in the face plane, so the facing is
                                    // brought onto the slope direction.
                                    XYZ opennigSloping = closeSolidMedVector.GetSlopeVector(normal);
                                    Line closeSolidMedLNormal = LineUtils.NewLineUnbound(closeSolidMedVector, normal);
                                    double rotateAngle = familyInstance.FacingOrientation.AngleOnPlaneTo(opennigSloping, normal);
                                    ElementTransformUtils.RotateElement(
                                        docManager.CurrentProjectDocument,
                                        familyInstance.Id, closeSolidMedLNormal, rotateAngle);

                                    ElementPair.SetSlope(familyInstance, normal);
                                    // The family's rotate parameter receives the angle between the
                                    // plane's YVec and the rotated instance, as given by
                                    // GetFamilyRotateAngle.
                                    double rotateAngleForFamilyRotate = CommonOpening.GetFamilyRotateAngle(plane.YVec, familyInstance);
                                    familyInstance.SetParameterValue(GlobalParametersOpenings.ParameterName_Rotate,
                                            rotateAngleForFamilyRotate);
                                }
                            }
                        }
                        catch
                        {
                        }

                        // Committing keeps both the deletion of the members and the new instance
                        // with its parameters.
                        subtransJoin.Commit();
                        elementPair = resultOpeningInfo;
                    }
                    else
                    {
                        subtransJoin.RollBack();
                    }
                }
                catch
                {
                    // An exception after the SubTransaction started rolls it back, restoring the
                    // members. The method then returns null.
                    if (subtransJoin != null && subtransJoin.GetStatus() == TransactionStatus.Started)
                    {
                        subtransJoin.RollBack();
                    }
                }
            }
            return elementPair;
        }


        public static List<ElementPair> UnjoinOpenings(
            CutDocumentManager docManager,
            List<ElementPair> openings)
        {
            // Collects the pairs returned by UnjoinOpening for the merged pairs that were kept.
            List<ElementPair> result = new List<ElementPair>();

            if (!CollectionUtils.IsNullOrEmpty(openings))
            {
                foreach (ElementPair elementPair in openings)
                {
                    if (elementPair != null
                        && !CollectionUtils.IsNullOrEmpty(elementPair.SubElementPairs))
                    {
                        // Each merged pair is undone in its own sub-transaction opened through
                        // docManager, so the pairs are handled independently.
                        docManager.StartSubTransaction();

                        List<ElementPair> undoJoinElements = JoineryUtils.UnjoinOpening(docManager, elementPair, false);
                        if (!CollectionUtils.IsNullOrEmpty(undoJoinElements))
                        {
                            // UnjoinOpening reports restored members with state None, alongside
                            // pairs in Delete state. CommitSubTransaction gets false when at least
                            // one returned pair is not in Delete state.
                            if (undoJoinElements.Any(x => x.PairStateType != ElementChangeType.Delete))
                            {
                                result.AddRange(undoJoinElements);
                                docManager.CommitSubTransaction(false);
                                continue;
                            }
                        }
                        // This call, with true, is reached when nothing came back or when every
                        // returned pair is in Delete state.
                        docManager.CommitSubTransaction(true);
                    }
                }
            }
            return result;
        }

        public static List<ElementPair> UnjoinOpening(
            CutDocumentManager docManager,
            ElementPair joinedPair, bool recalculateInsertionData)
        {
            // Returns restored members, members already in Delete state and, when that list is not
            // empty, the merged pair in Delete state.
            List<ElementPair> result = new List<ElementPair>();

            if (joinedPair != null &&
                !CollectionUtils.IsNullOrEmpty(joinedPair.SubElementPairs))
            {
                try
                {
                    try
                    {
                        // Failures while deleting the merged instance are swallowed. The members
                        // are still reinserted afterwards.
                        if (joinedPair.oElement != null
                            && joinedPair.oElement.Id != ElementId.InvalidElementId)
                        {
                            DocumentUtils.DeleteElement(joinedPair.oElement);
                            docManager.RegenerateDocument();
                        }
                    }
                    catch { }

                    List<ElementPair> undoPairs = new List<ElementPair>();

                    foreach (ElementPair sub in joinedPair.SubElementPairs)
                    {
                        // Members already marked Delete are reported unchanged. The rest are
                        // marked Add before reinsertion.
                        if (sub.PairStateType == ElementChangeType.Delete)
                        {
                            result.Add(sub);
                        }
                        else
                        {
                            sub.PairStateType = ElementChangeType.Add;
                            undoPairs.Add(sub);
                        }
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(undoPairs))
                    {
                        // When recalculation is requested, GetModelData refreshes the members. It
                        // takes the list by ref, so the list is checked again before use.
                        if (recalculateInsertionData)
                        {
                            ModelDataAnalyzerOld mda = new ModelDataAnalyzerOld(docManager);
                            mda.GetModelData(ref undoPairs);
                        }

                        if (!CollectionUtils.IsNullOrEmptyIList(undoPairs))
                        {
                            foreach (ElementPair sub in undoPairs)
                            {
                                ElementChangeTypeResult elementChangeTypeResult = ElementChangeTypeResult.None;
                                sub.InsertUpdatePair(docManager, false,
                                    ref elementChangeTypeResult, true);
                                // A member counts as restored when it has an element and its state
                                // is None after InsertUpdatePair.
                                if ((sub.oElement != null)
                                    && sub.PairStateType == ElementChangeType.None)
                                {
                                    result.Add(sub);
                                }
                            }
                        }
                    }

                    // The merged pair is marked Delete, with its element and members cleared, only
                    // when something else was returned. Otherwise it keeps its SubElementPairs.
                    if (!CollectionUtils.IsNullOrEmptyIList(result))
                    {
                        joinedPair.oElement = null;
                        joinedPair.SubElementPairs = null;
                        joinedPair.PairStateType = ElementChangeType.Delete;
                        result.Add(joinedPair);
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        public static void CalculateElementPairOutlineForJoinery(ElementPair pair)
        {
            // Elements that CommonOpening.IsOpening rejects leave OpeningOutlineForJoin untouched.
            if ((CommonOpening.IsOpening(pair.oElement)))
            {
                // With a host plane, the outline encloses the four corners including cut offset.
                // Without a plane, the element's bounding box outline is used.
                Plane forOpeningPlane = pair.GetHostPlane(pair.oElement.GetLocationPointPoint(), true);
                if (forOpeningPlane != null)
                {
                    List<XYZ> points = JoineryUtils
                                .GetFourPointsOfOpening(pair.oElement, true, forOpeningPlane);
                    // When the size parameters give no corners, the pair's WidthVector and
                    // HeightVector feed the outline-based overload.
                    if (CollectionUtils.IsNullOrEmptyIList(points)
                        && pair.oElement is FamilyInstance)
                    {
                        points = JoineryUtils
                                .GetFourPointsOfOpening((pair.oElement as FamilyInstance), pair.WidthVector.XYZ, pair.HeightVector.XYZ, true);
                    }
                    // Any count of corners other than four leaves OpeningOutlineForJoin unchanged.
                    if (!CollectionUtils.IsNullOrEmptyIList(points)
                                && points.Count == 4)
                    {
                        // The outline starts from the first two corners, and AddPoint extends it
                        // to cover the other two.
                        Outline outline = new Outline(points[0], points[1]);
                        outline.AddPoint(points[2]);
                        outline.AddPoint(points[3]);
                        pair.OpeningOutlineForJoin = outline;
                    }
                }
                else
                    pair.OpeningOutlineForJoin = pair.oElement.GetBoundingBox().GetOutline();
            }
        }

        /// <summary>
        /// Get four corner points of the opening
        /// </summary>
        public static List<XYZ> GetFourPointsOfOpening(Element opening, 
            bool useCutOffset = true, Plane hostPlane = null)
        {
            List<XYZ> result = new List<XYZ>();

            try
            {
                if (opening != null)
                {
                    XYZ locationPoint = opening.GetLocationPointPoint();
                    // Size comes from h and b when both exist, else D supplies both sides. With
                    // none of them, the size stays 0 and no corners are returned.
                    Parameter h = opening.GetParameter(GlobalParametersOpenings.h_ParameterName);
                    Parameter b = opening.GetParameter(GlobalParametersOpenings.b_ParameterName);
                    Parameter D = opening.GetParameter(GlobalParametersOpenings.D_ParameterName);
                    Parameter cutOffset = opening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);

                    double height = 0;
                    double width = 0;

                    if (h != null && b != null)
                    {
                        height = h.AsDouble();
                        width = b.AsDouble();
                    }
                    else if (D != null)
                    {
                        height = D.AsDouble();
                        width = D.AsDouble();
                    }
                    // The cut offset is added on both sides of each dimension. Example: h 1.0, b
                    // 2.0 and offset 0.1 give height 1.2 and width 2.2.
                    if (useCutOffset
                        && cutOffset != null)
                    {
                        double co = cutOffset.AsDouble();
                        height += (co * 2);
                        width += (co * 2);
                    }

                    HashSet<int> intHostCategories = GlobalParametersOpenings
                        .PredefinedHostCategoriesToCut();

                    #region Planar face family, Round Hole No cut

                    XYZ facing =
                                    opening
                                    .GetFacingOrientation();

                    Element host = null;
                    try
                    {
                        // A non-FamilyInstance makes the cast throw, which leaves host null.
                        host = ((FamilyInstance)opening).Host;
                    }
                    catch { }

                    // Hosts in the predefined host categories other than walls lay the opening
                    // flat by using global Z as the facing.
                    if (host != null && host.Category != null && intHostCategories.Any(c => c
                                    == host.Category.Id.IntegerValue) 
                        && host.Category.Id.IntegerValue
                                  != (int)BuiltInCategory.OST_Walls)
                    {
                        facing =
                        XYZ.BasisZ;
                    }

                    // Sides of 0.01 or less, or a missing location point, give an empty list,
                    // which callers read as no corners.
                    if (height > 0.01
                        && width > 0.01
                        && locationPoint != null)
                    {
                        if (facing != null)
                        {
                            Plane plane = null;

                            // A supplied plane takes precedence. Otherwise the plane is built from
                            // facing crossed with hand orientation, or from facing alone when
                            // there is no hand orientation.
                            if (hostPlane != null)
                            {
                                plane = hostPlane;
                            }
                            else
                            {
                                XYZ handV = opening
                                    .GetHandOrientation();
                                if (handV != null)
                                {
                                    plane = PlaneUtils
                                            .NewPlane(facing.CrossProduct(handV),
                                            handV, locationPoint);
                                }
                                else
                                {
                                    plane = PlaneUtils
                                           .NewPlane(facing,
                                           locationPoint);
                                }
                            }
                            if (plane != null)
                            {
                                // Height runs along XVec and width along YVec, and the corners are
                                // returned as +X+Y, +X−Y, −X+Y, −X−Y. Example: at the origin,
                                // height 1.2 and width 2.2 give X offsets of ±0.6 and Y offsets of
                                // ±1.1.
                                XYZ right = locationPoint + plane.XVec * height / 2.0;
                                XYZ left = locationPoint + plane.XVec.Negate() * height / 2.0;

                                result.Add(right + plane.YVec * width / 2.0);
                                result.Add(right + plane.YVec.Negate() * width / 2.0);
                                result.Add(left + plane.YVec * width / 2.0);
                                result.Add(left + plane.YVec.Negate() * width / 2.0);
                            }
                        }
                        else
                        {
                            // Without a facing, width lies on global X and height on global Z,
                            // with the corners in the same order.
                            XYZ right = locationPoint + XYZ.BasisX * width / 2.0;
                            XYZ left = locationPoint + XYZ.BasisX.Negate() * width / 2.0;

                            result.Add(right + XYZ.BasisZ * height / 2.0);
                            result.Add(right + XYZ.BasisZ.Negate() * height / 2.0);
                            result.Add(left + XYZ.BasisZ * height / 2.0);
                            result.Add(left + XYZ.BasisZ.Negate() * height / 2.0);
                        }
                    }

                    #endregion
                }
            }
            catch
            {
            }
            // An exception returns whatever was gathered, which is empty when the failure came
            // before the corners were added.
            return result;
        }

        public static List<XYZ> GetFourPointsOfOpening(FamilyInstance opening,
            XYZ widthV, XYZ heightV, bool useCutOffset = true)
        {
            List<XYZ> result = new List<XYZ>();

            try
            {
                // The plane passes through the location point and is built from the height and
                // width vectors.
                Plane plane = PlaneUtils.NewPlane(heightV, widthV,
                    opening.GetLocationPointPoint());

                // The outline from HostOpening is projected onto the plane, which gives the
                // opposite corners of the opening.
                HostOpening openingGeometryData = new HostOpening(opening);
                XYZ minInWallSystem = ProjectionUtils.PointProjectionOnPlane(plane, openingGeometryData.OpeningOutline.MinimumPoint);
                XYZ maxInWallSystem = ProjectionUtils.PointProjectionOnPlane(plane, openingGeometryData.OpeningOutline.MaximumPoint);

                if (minInWallSystem != null
                    && maxInWallSystem != null)
                {
                    // botRight is the projection of min onto the line through max along heightV,
                    // and topLeft is the reverse. Example with heightV Z: min (0,0,0) and max
                    // (2,0,3) give botRight (2,0,0) and topLeft (0,0,3).
                    XYZ botRight = ProjectionUtils.GetPointProjected(
                    LineUtils.NewLineUnbound(maxInWallSystem, heightV), minInWallSystem);

                    XYZ topLeft = ProjectionUtils.GetPointProjected(
                    LineUtils.NewLineUnbound(minInWallSystem, heightV), maxInWallSystem);
                    //calculate points
                    if (!useCutOffset)
                    {
                        // When useCutOffset is false, the two bottom corners are raised along
                        // heightV by Bottom Offset. When it is true, the projected outline is kept
                        // as is.
                        Parameter bottomOffset = opening.GetMultiLanguageParameter("Bottom Offset");
                        if (bottomOffset != null)
                        {
                            double shift = bottomOffset.AsDouble();
                            minInWallSystem += heightV * shift;
                            botRight += heightV * shift;
                        }
                    }
                    // Corners are returned in the order min, max, bottom-right, top-left.
                    result.Add(minInWallSystem);
                    result.Add(maxInWallSystem);
                    result.Add(botRight);
                    result.Add(topLeft);
                }
            }
            catch
            {
            }
            return result;
        }

        public static List<XYZ> GetFourPointsOfOpeningByExtractedDimensions(FamilyInstance opening,
        XYZ widthV, XYZ heightV)
        {
            List<XYZ> result = new List<XYZ>();

            try
            {
                // The plane's normal is heightV crossed with widthV, and it passes through the
                // location point.
                Plane plane = PlaneUtils.NewPlane(heightV.GetCrossProduct(widthV)
                    .Normalize(), opening.GetLocationPointPoint());

                HostOpening openingGeometryData = new HostOpening(opening);
                XYZ minInWallSystem = ProjectionUtils.PointProjectionOnPlane(plane, openingGeometryData.OpeningOutline.MinimumPoint);
                XYZ maxInWallSystem = ProjectionUtils.PointProjectionOnPlane(plane, openingGeometryData.OpeningOutline.MaximumPoint);

                double widthWoCut = 1;
                double heigthWoCut = 1;
                // GetDimensions receives width and height by ref. The values it leaves in them
                // size the rectangle below.
                StructuralOpeningUtils.GetDimensions(opening,
                    ref widthWoCut, ref heigthWoCut, opening.Document, true);

                // The corners are built from the midpoint of the projected outline, moved down
                // half the height and back half the width. Example: midpoint (5,0,2), width 3,
                // height 2, widthV X and heightV Z give (3.5,0,1), then botRight (6.5,0,1),
                // topLeft (3.5,0,3) and topRight (6.5,0,3).
                XYZ middlePoint = PointUtils.GetMiddlePoint(
                    minInWallSystem,
                    maxInWallSystem)
                    + heightV.Negate()
                    * (heigthWoCut / 2);
                XYZ middlePointWithX = middlePoint
                    + widthV.Negate()
                    * (widthWoCut / 2);

                XYZ botRight = middlePointWithX
                    + widthV
                    * (widthWoCut);
                XYZ topLeft = middlePointWithX
                    + heightV
                    * (heigthWoCut);
                XYZ topRight = topLeft
                    + widthV
                    * (widthWoCut);

                // The corners are projected back onto the plane, which removes any offset along
                // its normal.
                middlePointWithX = ProjectionUtils.PointProjectionOnPlane(plane, middlePointWithX);
                botRight = ProjectionUtils.PointProjectionOnPlane(plane, botRight);
                topLeft = ProjectionUtils.PointProjectionOnPlane(plane, topLeft);
                topRight = ProjectionUtils.PointProjectionOnPlane(plane, topRight);

                BoundingBoxUtils.FixBBoxMinMax(ref minInWallSystem, ref maxInWallSystem);
                // The corners are returned only when both outline projections exist, in order
                // bottom-left, top-left, top-right, bottom-right.
                if (minInWallSystem != null && maxInWallSystem != null)
                {
                    result.Add(middlePointWithX);
                    result.Add(topLeft);
                    result.Add(topRight);
                    result.Add(botRight);
                }
            }
            catch
            {
            }
            return result;
        }

        public static XYZ JoinRectangles(List<XYZ> points, Plane plane, out double width, out double heigth, out XYZ min, out XYZ max)
        {
            // An empty list makes Min throw. In JoinOpenings this ends the join with a null
            // result, before anything is deleted.
            double minX = points.Min(p => p.X);
            double minY = points.Min(p => p.Y);
            double maxX = points.Max(p => p.X);
            double maxY = points.Max(p => p.Y);
            double minZ = points.Min(p => p.Z);
            double maxZ = points.Max(p => p.Z);

            // Without a plane, width is the X span and height the Y span. When the Y span is zero,
            // such as for points in a wall running along X, the Z span is used as height instead.
            width = maxX - minX;
            heigth = maxY - minY;
            if (heigth.IsDoublesEqual(0d))
            {
                heigth = maxZ - minZ;
            }

            min = new XYZ(minX, minY, minZ);
            max = new XYZ(maxX, maxY, maxZ);

            // With a plane, the min-to-max diagonal is projected onto the axes: height on XVec, or
            // on Normal when that projection is zero, and width on YVec. Example: a diagonal of
            // (3,0,2) with XVec Z and YVec X gives height 2 and width 3.
            if (plane != null)
            {
                XYZ normV = max.Subtract(min);
                heigth = Math.Abs(normV.DotProduct(plane.XVec));
                try
                {
                    if (heigth.IsDoublesEqual(0d))
                    {
                        heigth = Math.Abs(normV.DotProduct(plane.Normal));
                    }
                }
                catch
                {
                }
                width = Math.Abs(normV.DotProduct(plane.YVec));
            }

            // Returns the centre of the enclosing box, which JoinOpenings uses as the insertion
            // point.
            return PointUtils.GetMiddlePoint(min, max);
        }

        public static XYZ JoinRectanglesWall(Element host, List<XYZ> points, Plane plane, out double width, out double heigth, out XYZ min, out XYZ max)
        {
            try
            {
                // A host without a location curve leaves the method through the failure result
                // below.
                Curve hostLocationCurve = host.GetLocationCurveCurve();

                if (hostLocationCurve != null)
                {
                    XYZ_ByDirectionComparer xyz_ByDirectionComparer = new XYZ_ByDirectionComparer(
                        hostLocationCurve.GetVectorOfCurve());

                    // The caller's list is sorted in place by the comparer built from the wall's
                    // direction. The first and last entries give the two horizontal ends.
                    points.Sort(xyz_ByDirectionComparer);
                    XYZ pMin = points.FirstOrDefault();
                    XYZ pMax = points.LastOrDefault();
                    double minZ = points.Min(p => p.Z);
                    double maxZ = points.Max(p => p.Z);

                    // Width is the horizontal distance between the ends at a shared Z, and height
                    // is the full Z span. Example: ends at (0,0) and (3,4) with Z from 1 to 3 give
                    // width 5 and height 2.
                    width = new XYZ(pMin.X, pMin.Y, minZ).DistanceTo(
                        new XYZ(pMax.X, pMax.Y, minZ));
                    heigth = maxZ - minZ;
                    min = new XYZ(pMin.X, pMin.Y, minZ);
                    max = new XYZ(pMax.X, pMax.Y, maxZ);

                    return PointUtils.GetMiddlePoint(min, max);
                }
            }
            catch
            {
            }
            // Nulls and zeros here lead JoinOpenings to fall back to JoinRectangles.
            min = null;
            max = null;
            heigth = 0d;
            width = 0d;
            return null;
        }

        private static double GetMinCutOffset(XYZ minCut, XYZ maxCut,
            XYZ minWoCut, XYZ maxWoCut, Plane plane)
        {
            try
            {
                if (minCut != null
                    && maxCut != null
                    && minWoCut != null
                    && maxWoCut != null
                    && plane != null)
                {
                    // Absolute gaps along XVec and YVec are taken between the two min corners and
                    // between the two max corners. Example: an outer min of (-0.1,-0.1) against a
                    // bare min of (0,0) gives 0.1 on both axes.
                    double offset1x = Math.Abs(minCut.Subtract(minWoCut).DotProduct(plane.XVec));
                    double offset1y = Math.Abs(minCut.Subtract(minWoCut).DotProduct(plane.YVec));
                    double offset2x = Math.Abs(maxCut.Subtract(maxWoCut).DotProduct(plane.XVec));
                    double offset2y = Math.Abs(maxCut.Subtract(maxWoCut).DotProduct(plane.YVec));

                    // The smallest of the four gaps is returned, so an opening with a narrower
                    // offset on one side sets the offset for the whole opening.
                    return new List<double>() { offset1x, offset1y, offset2x, offset2y }.Min();
                }
            }
            catch { }
            // Missing input or a failure gives 0. The caller then keeps the outer size unchanged
            // as the written size.
            return 0d;
        }

        private static Level GetGoodLevel(Document doc, List<Level> levels, XYZ point)
        {
            Level level = null;
            try
            {
                // The level is looked up by the point's elevation. A failure, including a null
                // point, gives null.
                level = LevelUtils.GetLevelByElevation(point.Z, false, doc, true);
            }
            catch
            {
            }
            return level;
        }
        #region Structural Pair Openings
        /// <summary>
        /// UnJoin openings
        /// </summary>
        public static List<ElementPair> UnjoinStructuralOpenings(ModelDataAnalyzerOld mda,
            List<ElementPair> openings)
        {
            // Gathers the output of UnjoinStructuralOpening for every merged pair that has
            // members.
            List<ElementPair> result = new List<ElementPair>();

            if (!CollectionUtils.IsNullOrEmpty(openings))
            {
                foreach (ElementPair elementPair in openings)
                {
                    if (elementPair != null
                        && !CollectionUtils.IsNullOrEmpty(elementPair.SubElementPairs))
                    {
                        // Unlike UnjoinOpenings, no sub-transaction is opened here, and every
                        // returned pair is kept.
                        List<ElementPair> undoJoinElements = UnjoinStructuralOpening(mda, elementPair);
                        if (!CollectionUtils.IsNullOrEmpty(undoJoinElements))
                        {
                            result.AddRange(undoJoinElements);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// UnJoin openings and delete joined openings
        /// </summary>
        /// <param name="mda"></param>
        /// <param name="joinedPair"></param>
        /// <returns></returns>
        public static List<ElementPair> UnjoinStructuralOpening(ModelDataAnalyzerOld mda,
            ElementPair joinedPair)
        {
            List<ElementPair> result = new List<ElementPair>();

            if (joinedPair != null &&
                !CollectionUtils.IsNullOrEmpty(joinedPair.SubElementPairs))
            {
                try
                {
                    // The merged instance's symbol is read before deletion. It serves below for
                    // members whose own family and type cannot be found.
                    FamilySymbol joinedPairFamilySymbol
                        = (joinedPair.oElement as FamilyInstance).Symbol;
                    try
                    {
                        if (joinedPair.oElement != null
                            && joinedPair.oElement.Id != ElementId.InvalidElementId)
                        {
                            // oElement is cleared only when DeleteElement returns a non-empty
                            // result. The regeneration runs in either case.
                            if (!CollectionUtils
                                .IsNullOrEmpty(DocumentUtils
                                .DeleteElement(joinedPair.oElement)))
                            {
                                joinedPair.oElement = null;
                            }
                            mda.DocManager.RegenerateDocument();
                        }
                    }
                    catch
                    {
                    }
                    // The merged pair is reported in Delete state whether or not its deletion
                    // succeeded.
                    joinedPair.PairStateType = ElementChangeType.Delete;
                    result.Add(joinedPair);

                    List<ElementPair> undoPairs = new List<ElementPair>();

                    foreach (ElementPair sub in joinedPair.SubElementPairs)
                    {
                        // Members already marked Delete are reported unchanged. The rest are
                        // marked Add before reinsertion.
                        if (sub.PairStateType == ElementChangeType.Delete)
                        {
                            result.Add(sub);
                        }
                        else
                        {
                            sub.PairStateType = ElementChangeType.Add;
                            undoPairs.Add(sub);
                        }
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(undoPairs)
                        && !CollectionUtils.IsNullOrEmptyIList(undoPairs))
                    {
                        foreach (ElementPair sub in undoPairs)
                        {
                            // FamilyAndType is split at ':' into family and type, each trimmed.
                            // Example: "Opening : Wide" gives family "Opening" and type "Wide". A
                            // value without ':' makes fd[1] throw, and the outer catch ends the
                            // loop.
                            string[] fd = sub.FamilyAndType.Split(':');
                            FamilySymbol fs
                                = CollectorUtils.GetFamilySymbolBySymbolNameAndFamilyName(
                                    mda.DocManager.CurrentProjectDocument,
                                    fd[1].Trim(), fd[0].Trim());

                            ElementChangeTypeResult elementChangeTypeResult =
                            ElementChangeTypeResult.None;
                            // When no symbol matches the name, the merged opening's symbol is
                            // used.
                            sub.InsertUpdateStructuralOpening(mda, fs ?? joinedPairFamilySymbol,
                                ref elementChangeTypeResult);
                            // A member counts as restored when it has an element and its state is
                            // None after insertion.
                            if ((sub.oElement != null)
                                && sub.PairStateType == ElementChangeType.None)
                            {
                                result.Add(sub);
                            }
                        }
                    }
                    // Members are detached from the merged pair only when the loop finishes
                    // without an exception.
                    joinedPair.SubElementPairs = null;
                }
                catch
                {
                }
            }
            return result;
        }
        #endregion Structural Pair Openings
    }
}
