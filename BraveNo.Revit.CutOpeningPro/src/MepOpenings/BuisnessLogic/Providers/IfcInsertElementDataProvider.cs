/*
 * Derives opening-insertion data for the cutting element of an ElementPair from its geometry: two
 * location points along the element's axis, a round or rectangular shape, the category,
 * width/height vectors and cross-section sizes. Provide calls GetInsertElementData, which chooses
 * a parser by counting the element's faces and their kinds. Each parser either builds an
 * InsertElementData or gives null, and every exception inside a parser also becomes null. When a
 * parser leaves the width/height vectors unset, Provide derives them from the element's transform.
 * In that case oval and rectangular results are also re-measured between bounding planes. All
 * parsers share the solid extractor, face collector, bounding-plane parser and host datum provider
 * created once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Common;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.StorageClasses;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Utilities;
using BraveNo.MepUtils;
using BraveNo.Utilities.Comparers;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Analyzers;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    /// <summary>
    /// Turns an ElementPair into InsertElementData using only the geometry of the pair's cutting
    /// element. Fields are assigned only in the constructor, so the same parsers and providers are
    /// reused on every call.
    /// </summary>
    public class IfcInsertElementDataProvider : IValueProvider<ElementPair, InsertElementData>
    {
        /// <summary>
        /// Held only so the constructor can build the host datum chain from it; no other member
        /// reads it.
        /// </summary>
        private CutDocumentManager _docH;

        /// <summary>
        /// These three are used together by every solid-based parser. _solidExtractor pulls visible
        /// solids with an identity transform. _faceCollector turns those solids into FaceInfo
        /// records. _boundingPlanesParser finds bounding planes in the directions given by a
        /// PositionVectors set.
        /// </summary>
        private IBoundingPlanesParser _boundingPlanesParser;
        private IValueProvider<List<Solid>, List<FaceInfo>> _faceCollector;
        private ISolidExtractor _solidExtractor;
        /// <summary>
        /// Applied to each edge curve in GetEdgeByIntersectingWihtHost before the host intersection
        /// test, so the test runs on the converted curve while the unconverted edge is what gets
        /// returned.
        /// </summary>
        private Func<ElementPair, Curve, Curve> _transformPairLcFunc;
        /// <summary>
        /// Built once by HostDatumChainFactory. Its result is cast with as to HostObjectDatumInfo
        /// before use, so any other IHostDatumInfo type reaches the intersection search as null.
        /// </summary>
        private IValueProvider<ElementPair, IHostDatumInfo> _hostDatumInfoProvider;

        public IfcInsertElementDataProvider(CutDocumentManager docH)
        {
            _docH = docH;

            _boundingPlanesParser = new BoundingPlanesParser();
            _faceCollector = new SimpleFaceInfoCollectorFromSolids();
            _solidExtractor = new JoinedSolidExtractorIFC();

            _transformPairLcFunc = ElementPairUtils.GetTransformeLcToHostCoordinates;
            _hostDatumInfoProvider = new HostDatumChainFactory().Construct(_docH);
        }

        /// <summary>
        /// Runs the geometry parsers first and only then fills gaps: width/height vectors come from
        /// the element transform when no parser set them, and in that case oval and rectangular
        /// results are also re-measured. A null from the parsers, or vectors that still cannot be
        /// found, both give null, so callers never receive data without WHVectors.
        /// </summary>
        public InsertElementData Provide(ElementPair item)
        {
            var ifcData = GetInsertElementData(item);

            // Если данных нет, то выйдем из метода
            if (ifcData == null) { return null; }

            // Если не получилось получить ширину высоту, то попробуем определить по направлению оси элемента 
            if (ifcData.WHVectors == null)
            {
                // Only exact axis matches count here. GetShape_Round, GetShape_Round_Revit and
                // GetShape_Rectangular never set WHVectors themselves, so their results always
                // pass through this step, which reads the CreatedFrom set at the end of
                // GetInsertElementData.
                ifcData.WHVectors = CalculateWHVectors(ifcData);

                if (ifcData.WHVectors != null)
                {
                    // Only results whose vectors were just derived here are re-measured. For a
                    // rectangle from GetShape_Rectangular this is the only place in the class that
                    // fills Dimention0 and Dimention1, because that parser sets just the location,
                    // shape and category.
                    ifcData = CorrectDimensionsByTransform(ifcData);
                }
            }

            // Covers both a missing transform (the element is neither FamilyInstance nor
            // DirectShape, or getting the transform threw) and a transform none of whose axes
            // matches the element axis.
            if (ifcData.WHVectors == null) { return null; }

            return ifcData;
        }

        /// <summary>
        /// Метод вычисляющий ширину и высоту элемента через его трансформацию надставку
        /// </summary>
        /// <param name="ifcData"></param>
        /// <param name="includeByAngle"></param>
        /// <returns></returns>
        private MepCurveWHVectors CalculateWHVectors(InsertElementData ifcData, bool includeByAngle = false)
        {
            // Получением трансформацию надставки
            var transform = GetTransform(ifcData.CreatedFrom);
            // The element axis runs from Point0 to Point1 of the parsed location points, so
            // LocationPoints must be set before this is called; without a transform there is
            // nothing to compare and null is returned.
            if (transform != null)
            {
                var lcDir = ifcData.LocationPoints.Point0.GetVector(ifcData.LocationPoints.Point1);

                return GenerateByPriority(transform, lcDir, includeByAngle);
            }
            return null;
        }

        /// <summary>
        /// Получение векторов ширины высоты из трансформации путем перебора всех осей и осовновываясь на их сонаправленность
        /// по локейшн коннектора элемента
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="lcDir"></param>
        /// <param name="includeByAngle"></param>
        /// <returns></returns>
        private MepCurveWHVectors GenerateByPriority(Transform tr, XYZ lcDir, bool includeByAngle)
        {
            // В первую очередь га проверяем на сонаправленность высоты элемента и локейшн элемента
            if (tr.BasisZ.AreEqualInAnyDirection(lcDir))
            {
                // The basis vector lying along the element is left out and the other two become
                // the width/height pair, in the order passed here. Z is tried first, then X, then
                // Y, and each test is done with AreEqualInAnyDirection against the axis.
                return new MepCurveWHVectors(tr.BasisX, tr.BasisY);
            }
            // Если не прошло то смотрим по сонаправленности ширины
            else if (tr.BasisX.AreEqualInAnyDirection(lcDir))
            {
                return new MepCurveWHVectors(tr.BasisY, tr.BasisZ);
            }
            // Если не прошло то смотрим по сонаправленности длиные
            else if (tr.BasisY.AreEqualInAnyDirection(lcDir))
            {
                return new MepCurveWHVectors(tr.BasisX, tr.BasisZ);
            }
            else
            {
                // Если все не прошло, то можно попробовать определить биси элемента по минимлальной разнице угла 
                if (includeByAngle == true)
                {
                    // This fallback is reached only when includeByAngle is true, which only
                    // TryParsingWithoutFrontEndFaces passes. Each basis axis is scored with
                    // GetMinAngle against the element axis and paired with the same two other axes
                    // as in the exact checks above.
                    var angles = new List<Tuple<double, MepCurveWHVectors>>();

                    angles.Add(new Tuple<double, MepCurveWHVectors>(AngleUtils.GetMinAngle(tr.BasisZ, lcDir), new MepCurveWHVectors(tr.BasisX, tr.BasisY)));
                    angles.Add(new Tuple<double, MepCurveWHVectors>(AngleUtils.GetMinAngle(tr.BasisX, lcDir), new MepCurveWHVectors(tr.BasisY, tr.BasisZ)));
                    angles.Add(new Tuple<double, MepCurveWHVectors>(AngleUtils.GetMinAngle(tr.BasisY, lcDir), new MepCurveWHVectors(tr.BasisX, tr.BasisZ)));

                    // OrderBy is stable, so on equal angles the Z entry beats X and X beats Y.
                    // Example: scores of 90 for Z, 10 for X and 80 for Y put the X entry first and
                    // return BasisY with BasisZ. The list always holds three entries, so the
                    // result here is never null.
                    var res = angles.OrderBy(x => x.Item1).FirstOrDefault()?.Item2;

                    return res;
                }
            }

            // Reached when no axis matches exactly and includeByAngle is false.
            return null;
        }

        /// <summary>
        /// Round results keep the Dimention0 set by their parser and are returned untouched. Oval
        /// and rectangular results are re-measured in place, and the same object is returned.
        /// </summary>
        private InsertElementData CorrectDimensionsByTransform(InsertElementData ifcData)
        {
            var shape = ifcData.Shape;

            switch (shape)
            {
                case Shape.oval:
                case Shape.rectangular:
                    CalculateDimensionsByBoundingPlanes(ifcData);
                    break;
            }
            return ifcData;
        }

        /// <summary>
        /// Measures the two cross-section sizes between opposite bounding planes, so it requires
        /// both LocationPoints and WHVectors. The element axis gives the Left/Right directions, the
        /// height vector gives TableSide/TopSide and the width vector gives FenceSide/FenceSideOp.
        /// Each pair points in opposite ways.
        /// </summary>
        private void CalculateDimensionsByBoundingPlanes(InsertElementData ifcData)
        {
            var lcDir = ifcData.LocationPoints.Point0.GetVector(ifcData.LocationPoints.Point1);

            var posVectrors = new PositionVectors()
            {
                Left = lcDir.Negate(),
                Right = lcDir,
                TableSide = ifcData.WHVectors.HeigthVector.Negate(),
                TopSide = ifcData.WHVectors.HeigthVector,
                FenceSideOp = ifcData.WHVectors.WidthVector,
                FenceSide = ifcData.WHVectors.WidthVector.Negate()
            };

            // Geometry is read again from the element with an identity transform rather than
            // reused from the calling parser, so every call pays for a fresh extraction.
            var solids = _solidExtractor.Get(ifcData.CreatedFrom, Transform.Identity, SolidUtilities.GetVisibleSolids);
            var faces = _faceCollector.Provide(solids);
            var boundingPlanes = _boundingPlanesParser.Parse(posVectrors, faces, Transform.Identity);

            // When no planes are found the dimensions are left as they were. Callers that require
            // nonzero dimensions then reject the result unless values were already present.
            if (boundingPlanes != null)
            {
                // Each size is the distance from one plane's origin to its projection on the
                // opposite plane, which is the perpendicular gap when the planes are parallel.
                // Example: a Bottom origin at (0,0,0) and Top as the plane z = 0.3 give a
                // projection at (0,0,0.3) and Dimention0 = 0.3. Front and Back give Dimention1 the
                // same way.
                ifcData.Dimention0 = boundingPlanes.Bottom.Origin.DistanceTo(ProjectionUtils.PointProjectionOnPlane(boundingPlanes.Top, boundingPlanes.Bottom.Origin));
                ifcData.Dimention1 = boundingPlanes.Front.Origin.DistanceTo(ProjectionUtils.PointProjectionOnPlane(boundingPlanes.Back, boundingPlanes.Front.Origin));
            }
        }

        /// <summary>
        /// Only FamilyInstance and DirectShape elements yield a transform. Any other element type,
        /// or an exception from either call, gives null, which makes CalculateWHVectors return
        /// null.
        /// </summary>
        private Transform GetTransform(Element cuttingElement)
        {
            try
            {
                if (cuttingElement is FamilyInstance)
                {
                    return (cuttingElement as FamilyInstance)?.GetTransform();
                }
                else if (cuttingElement is DirectShape)
                {
                    var transform = TransformUtils.GetTransformForDirectShape(cuttingElement as DirectShape);

                    return transform;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Метод определения данных для вставки отверстия на основе пары из трубы и несущей конструкции
        /// </summary>
        /// <param name="pair">Элемент прошедший фильтрацию и являющийся надставкой для коробки или фитинга</param>
        /// <returns></returns>
        public InsertElementData GetInsertElementData(ElementPair pair)
        {
            // The number and kind of the element's Revit faces choose the parser; an exception
            // anywhere returns null for the whole element.
            try
            {
                // Kept so it can be stored as CreatedFrom at the end, where Provide later needs it
                // to look up the element transform.
                var cuttingElement = pair.CuttingElement.oElement;

                InsertElementData ifcData = null;

                // These are raw Revit Face objects, unlike the FaceInfo records that the
                // solid-based parsers build for themselves.
                var faces = pair.CuttingElement.oElement.GetFacesAll();

                // Six faces with exactly two planar and more than one cylindrical face try the
                // flat-end round parser first. If it fails, control goes on and the same element
                // reaches the faces.Count == 6 branch below.
                if (faces.Count == 6 && faces.FindAll(x => x is PlanarFace).Count == 2 && faces.FindAll(x => x is CylindricalFace).Count > 1)
                {
                    ifcData = TryParsingRoundByPlanarFrontEnd(pair);
                    if (ifcData != null)
                    {
                        // Results of the TryParsing methods already carry CreatedFrom and
                        // WHVectors, so they are returned as they are.
                        return ifcData;
                    }
                }

                // With more than six faces the result of TryParsingRoundOrRect is final, even when
                // it is null, and no other parser is tried.
                if (faces.Count > 6)
                {
                    ifcData = TryParsingRoundOrRect(pair);
                    return ifcData;
                }

                if (faces.Count == 4)
                {
                    // With exactly two cylindrical faces out of four, the flat-end round parser is
                    // tried first and GetShape_Round_Revit is the fallback. Four faces that are
                    // neither this nor four planar leave ifcData null.
                    if (faces.Select(item => new { item, cil = item as CylindricalFace }).Where(b => b.cil != null).Select(b => b.item).Count() == 2)
                    {
                        var ifcDataRound = TryParsingRoundByPlanarFrontEnd(pair);
                        if (ifcDataRound == null)
                        {
                            ifcData = GetShape_Round_Revit(pair.CuttingElement.oElement, faces);
                        }
                        else
                        {
                            return ifcDataRound;
                        }
                    }
                    else if (faces.Select(item => new { item, pf = item as PlanarFace }).Where(b => b.pf != null).Select(b => b.item).Count() == 4)
                    {
                        // Four planar faces go to the rectangular parser. Unlike the six-face
                        // branch, a null here is not followed by TryParsingBySmallerFrontEndFaces
                        // at this level.
                        ifcData = GetShape_Rectangular(pair, faces);
                    }
                }
                else if (faces.Count == 6)
                {
                    // GetShape_Rectangular needs an edge that crosses the host. If it finds none
                    // or fails, TryParsingBySmallerFrontEndFaces tries again, taking the two
                    // smallest equal-area faces as the ends.
                    ifcData = GetShape_Rectangular(pair, faces);
                    if (ifcData == null)
                    {
                        ifcData = TryParsingBySmallerFrontEndFaces(pair);
                    }
                }
                else
                {
                    // Face counts below four, and exactly five, end up here.
                    ifcData = GetShape_Round(pair.CuttingElement.oElement, faces);
                }

                if (ifcData != null)
                {
                    // Needed for the GetShape_* results, which do not set CreatedFrom themselves;
                    // Provide's transform lookup reads it.
                    ifcData.CreatedFrom = cuttingElement;
                }

                return ifcData;
            }
            catch (Exception)
            {
                //Вырезаем нестандартные элементы через старый код
                return null;
            }
        }

        /// <summary>
        /// Finds two end faces by their edge count, takes their centres as the location points and
        /// decides between round and rectangular from the kind of their edges. If the faces do not
        /// split into exactly two edge-count groups, TryParsingWithoutFrontEndFaces takes over. Any
        /// other failure gives null.
        /// </summary>
        private InsertElementData TryParsingRoundOrRect(ElementPair pair)
        {
            try
            {
                var solids = _solidExtractor.Get(pair.CuttingElement.oElement, Transform.Identity, SolidUtilities.GetVisibleSolids);
                var faces = _faceCollector.Provide(solids);

                if (faces.IsNullOrEmptyIList() == false)
                {
                    // Groups are ordered by ascending edge count, so LastOrDefault below is the
                    // group of faces with the most edges. Example: an extruded octagon has eight
                    // side faces with 4 edges and two end faces with 8 edges, giving groups 4 and
                    // 8. The two 8-edge faces become the ends.
                    var queryExample = from face in faces
                                       group face by face.EdgesAll.Count into g
                                       orderby g.Key
                                       select g;

                    if (queryExample.Count() == 2)
                    {
                        var endFaces = queryExample.LastOrDefault().ToList();
                        // The end group must hold exactly two faces, each with more than four
                        // edges, whose normals are parallel as judged by
                        // IsVectorsEqualAnySideByPointCompare.
                        if (endFaces.Count == 2 && endFaces.All(f => f.EdgesAll.Count > 4) &&
                            endFaces[0].N.IsVectorsEqualAnySideByPointCompare(endFaces[1].N))
                        {
                            // The end-face centres become Point0 and Point1, so the axis used by
                            // CalculateWHVectors and by the bounding-plane measure runs from one
                            // end to the other.
                            var center0 = endFaces[0].C;
                            var center1 = endFaces[1].C;
                            var lcVector = center0.GetVector(center1);

                            var ifcData = new InsertElementData();
                            ifcData.LocationPoints = new PointsPair(center0, center1);
                            ifcData.CreatedFrom = pair.CuttingElement.oElement;
                            // Round is the starting guess; the branches below switch to
                            // rectangular when the edges or measured sizes call for it.
                            ifcData.Shape = Shape.round;
                            // The category comes from the element's category id. An element
                            // without a category throws here, and the method returns null.
                            ifcData.Category = (BuiltInCategory)pair.CuttingElement.oElement.Category.Id.IntegerValue;

                            ifcData.WHVectors = CalculateWHVectors(ifcData);
                            if (ifcData.WHVectors == null)
                            {
                                // This fallback is used when the transform gives no match. The
                                // first end face's YVector and XVector both lie in the end plane,
                                // across the axis. If that face is not a PlanarFace the cast gives
                                // null, the call throws, and the method returns null.
                                ifcData.WHVectors = new MepCurveWHVectors(((endFaces[0].F as PlanarFace).YVector), ((endFaces[0].F as PlanarFace).XVector));
                            }

                            if (ifcData.WHVectors != null)
                            {
                                // When both end faces are bounded only by arcs the section is
                                // round. CalculateDiameter sets both dimensions to the largest arc
                                // diameter, and a zero diameter leaves the method to return null.
                                if (endFaces.All(endFace => endFace.EdgesAllAsCurves.All(edge => edge is Arc)))
                                {
                                    CalculateDiameter(ifcData, endFaces);

                                    if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false)
                                    {
                                        return ifcData;
                                    }
                                }
                                else if (endFaces.All(endFace => endFace.EdgesAllAsCurves.All(edge => edge is Line)) && endFaces[0].EdgesAllAsCurves.AreCurveDirectionWithAngle0or90())
                                {
                                    // Попытка парсинга по габаритам
                                    CalculateDimensionsByBoundingPlanes(ifcData);
                                    // Ends bounded only by lines, whose first face's edges pass
                                    // AreCurveDirectionWithAngle0or90, are treated as rectangular
                                    // and sized from bounding planes. Both sizes must be nonzero.
                                    if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false
                                        && DoubleUtilities.IsDoublesEqual(ifcData.Dimention1, 0) == false)
                                    {
                                        ifcData.Shape = Shape.rectangular;
                                        return ifcData;
                                    }
                                }
                                else
                                {
                                    // With mixed edge types the bounding-plane sizes decide. Sizes
                                    // equal under IsDoublesEqual keep the round shape, and
                                    // anything else becomes rectangular. For example, 0.2 by 0.2
                                    // stays round, while 0.3 by 0.2 becomes rectangular.
                                    CalculateDimensionsByBoundingPlanes(ifcData);
                                    if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false
                                        && DoubleUtilities.IsDoublesEqual(ifcData.Dimention1, 0) == false)
                                    {
                                        if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, ifcData.Dimention1))
                                        {
                                            return ifcData;
                                        }
                                        else
                                        {
                                            ifcData.Shape = Shape.rectangular;
                                            return ifcData;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // Zero, one, or three or more edge-count groups mean the end faces cannot
                        // be picked out by edge count.
                        return TryParsingWithoutFrontEndFaces(pair);
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Takes the two ends of a box-like body to be the two faces that share the smallest area.
        /// It needs at least two area groups, so a body whose faces all have one area is rejected.
        /// Otherwise it follows the same line/mixed shape rules as TryParsingRoundOrRect, without
        /// the all-arc case.
        /// </summary>
        private InsertElementData TryParsingBySmallerFrontEndFaces(ElementPair pair)
        {
            try
            {
                var solids = _solidExtractor.Get(pair.CuttingElement.oElement, Transform.Identity, SolidUtilities.GetVisibleSolids);
                var faces = _faceCollector.Provide(solids);

                if (faces.IsNullOrEmptyIList() == false)
                {
                    // Areas are grouped with DoubleEqualityComparer and sorted ascending, so the
                    // first group holds the smallest faces. Example: a 0.2 by 0.3 by 1.0 box has
                    // areas 0.06, 0.2 and 0.3, two faces each. The two 0.06 faces become the ends,
                    // and their centres become the location points.
                    var queryExample = faces
                                       .GroupBy(face => face.F.Area, new DoubleEqualityComparer())
                                       .OrderBy(g => g.Key);

                    if (queryExample.Count() > 1)
                    {
                        var endFaces = queryExample.FirstOrDefault().ToList();
                        if (endFaces.Count == 2)
                        {
                            // Each end must have exactly four edges, and the two ends must have
                            // parallel normals.
                            if (endFaces.All(f => f.EdgesAll.Count == 4)
                                && endFaces[0].N.IsVectorsEqualAnySideByPointCompare(endFaces[1].N))
                            {
                                var center0 = endFaces[0].C;
                                var center1 = endFaces[1].C;
                                var lcVector = center0.GetVector(center1);

                                var ifcData = new InsertElementData();
                                ifcData.LocationPoints = new PointsPair(center0, center1);
                                ifcData.CreatedFrom = pair.CuttingElement.oElement;
                                ifcData.Shape = Shape.round;
                                ifcData.Category = (BuiltInCategory)pair.CuttingElement.oElement.Category.Id.IntegerValue;

                                ifcData.WHVectors = CalculateWHVectors(ifcData);
                                if (ifcData.WHVectors == null)
                                {
                                    // This uses the same end-plane fallback as in
                                    // TryParsingRoundOrRect. A non-planar first end face makes the
                                    // call throw, which gives null.
                                    ifcData.WHVectors = new MepCurveWHVectors(((endFaces[0].F as PlanarFace).YVector), ((endFaces[0].F as PlanarFace).XVector));
                                }
                                if (ifcData.WHVectors != null)
                                {
                                    if (endFaces.All(endFace => endFace.EdgesAllAsCurves.All(edge => edge is Line)) && endFaces[0].EdgesAllAsCurves.AreCurveDirectionWithAngle0or90())
                                    {
                                        // Попытка парсинга по габаритам
                                        CalculateDimensionsByBoundingPlanes(ifcData);
                                        if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false
                                            && DoubleUtilities.IsDoublesEqual(ifcData.Dimention1, 0) == false)
                                        {
                                            ifcData.Shape = Shape.rectangular;
                                            return ifcData;
                                        }
                                    }
                                    else
                                    {
                                        // Ends that are not all lines, or whose edges fail the 0
                                        // or 90 degree test, still get measured. Equal sizes keep
                                        // the round shape and unequal ones become rectangular.
                                        CalculateDimensionsByBoundingPlanes(ifcData);
                                        if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false
                                            && DoubleUtilities.IsDoublesEqual(ifcData.Dimention1, 0) == false)
                                        {
                                            if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, ifcData.Dimention1))
                                            {
                                                return ifcData;
                                            }
                                            else
                                            {
                                                ifcData.Shape = Shape.rectangular;
                                                return ifcData;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// A parser for round sections only. The planar faces are taken as the two flat ends; they
        /// must be bounded only by arcs and have parallel normals. The diameter comes from
        /// CalculateDiameter and must be nonzero; otherwise, or on any exception, null is returned.
        /// </summary>
        private InsertElementData TryParsingRoundByPlanarFrontEnd(ElementPair pair)
        {
            try
            {
                var solids = _solidExtractor.Get(pair.CuttingElement.oElement, Transform.Identity, SolidUtilities.GetVisibleSolids);
                var faces = _faceCollector.Provide(solids);

                if (faces.IsNullOrEmptyIList() == false)
                {
                    // Exactly two planar faces are allowed, so a body with flat sides as well as
                    // flat ends is rejected here.
                    var endFaces = faces.FindAll(x => x.F is PlanarFace);
                    if (endFaces.Count == 2)
                    {
                        if (endFaces.All(x => x.EdgesAllAsCurves.All(e => e is Arc)) &&
                            endFaces[0].N.IsVectorsEqualAnySideByPointCompare(endFaces[1].N))
                        {
                            var center0 = endFaces[0].C;
                            var center1 = endFaces[1].C;
                            var lcVector = center0.GetVector(center1);

                            var ifcData = new InsertElementData();
                            ifcData.LocationPoints = new PointsPair(center0, center1);
                            ifcData.CreatedFrom = pair.CuttingElement.oElement;
                            ifcData.Shape = Shape.round;
                            ifcData.Category = (BuiltInCategory)pair.CuttingElement.oElement.Category.Id.IntegerValue;

                            ifcData.WHVectors = CalculateWHVectors(ifcData);
                            if (ifcData.WHVectors == null)
                            {
                                ifcData.WHVectors = new MepCurveWHVectors(((endFaces[0].F as PlanarFace).YVector), ((endFaces[0].F as PlanarFace).XVector));
                            }

                            if (ifcData.WHVectors != null)
                            {
                                // Both dimensions become the largest arc diameter across the two
                                // ends; WHVectors are already set, so Provide does no further
                                // correction for this result.
                                CalculateDiameter(ifcData, endFaces);

                                if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false)
                                {
                                    return ifcData;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Used when the faces do not split into two edge-count groups. The ends are found as two
        /// loops built from the edges that the faces report as not connected, and each loop's mean
        /// point becomes a location point.
        /// </summary>
        private InsertElementData TryParsingWithoutFrontEndFaces(ElementPair pair)
        {
            try
            {
                var solids = _solidExtractor.Get(pair.CuttingElement.oElement, Transform.Identity, SolidUtilities.GetVisibleSolids);
                var faces = _faceCollector.Provide(solids);

                if (faces.IsNullOrEmptyIList() == false)
                {
                    // Called before the loop below, which reads NotConnectedEdgesAsCurves from the
                    // same FaceInfo objects.
                    JoinedFacesInfo.CollectJoinedFaces(faces);

                    var edgesToCalculate = new List<Curve>();
                    foreach (var fi in faces)
                    {
                        edgesToCalculate.AddRange(fi.NotConnectedEdgesAsCurves);
                    }

                    if (edgesToCalculate.IsNullOrEmptyIList() == false)
                    {
                        var loops = new List<List<Curve>>();
                        // Fills loops by reference, and exactly two loops are required, one for
                        // each end. Example: loops whose points average to (0,0,0) and (0,0,1)
                        // give location points with an axis along Z.
                        CurvesAnalyzer.FindAllPossibleLoops(edgesToCalculate, ref loops);

                        if (loops.IsNullOrEmptyIList() == false && loops.Count == 2)
                        {
                            var point0 = loops[0].GetAllPoints().GetMeanPoint();
                            var point1 = loops[1].GetAllPoints().GetMeanPoint();

                            var lcVector = point0.GetVector(point1);

                            var ifcData = new InsertElementData();
                            ifcData.LocationPoints = new PointsPair(point0, point1);
                            ifcData.CreatedFrom = pair.CuttingElement.oElement;
                            ifcData.Shape = Shape.round;
                            ifcData.Category = (BuiltInCategory)pair.CuttingElement.oElement.Category.Id.IntegerValue;

                            // includeByAngle is true here, so any available transform yields
                            // vectors from its closest axis. There is no end-face fallback,
                            // because no planar end face is known, and a missing transform ends in
                            // null.
                            ifcData.WHVectors = CalculateWHVectors(ifcData, true);

                            if (ifcData.WHVectors != null)
                            {
                                // The shape rules match TryParsingRoundOrRect, with the loops
                                // standing in for end-face edges and the loop overload of
                                // CalculateDiameter doing the round case.
                                if (loops.All(loop => loop.All(edge => edge is Arc)))
                                {
                                    CalculateDiameter(ifcData, loops);
                                    if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false)
                                    {
                                        return ifcData;
                                    }
                                }
                                else if (loops.All(loop => loop.All(edge => edge is Line)) && loops[0].AreCurveDirectionWithAngle0or90())
                                {
                                    // Попытка парсинга по габаритам
                                    CalculateDimensionsByBoundingPlanes(ifcData);
                                    if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false
                                        && DoubleUtilities.IsDoublesEqual(ifcData.Dimention1, 0) == false)
                                    {
                                        ifcData.Shape = Shape.rectangular;
                                        return ifcData;
                                    }
                                }
                                else
                                {
                                    CalculateDimensionsByBoundingPlanes(ifcData);
                                    if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, 0) == false
                                        && DoubleUtilities.IsDoublesEqual(ifcData.Dimention1, 0) == false)
                                    {
                                        if (DoubleUtilities.IsDoublesEqual(ifcData.Dimention0, ifcData.Dimention1))
                                        {
                                            return ifcData;
                                        }
                                        else
                                        {
                                            ifcData.Shape = Shape.rectangular;
                                            return ifcData;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Takes the largest arc diameter over all edges of the end faces, starting from the first
        /// edge. Example: arcs of radius 0.05 and 0.051 give 0.102. Both dimensions are set only
        /// when the result is nonzero.
        /// </summary>
        private double CalculateDiameter(InsertElementData ifcData, List<FaceInfo> endFaces)
        {
            var res = 0.0;

            try
            {
                // Every edge must be an Arc. A non-arc edge makes as return null, the access
                // throws, the exception is swallowed, and the dimensions stay unchanged while the
                // largest value found so far is returned.
                res = ((endFaces[0].EdgesAllAsCurves[0]) as Arc).Radius * 2;
                foreach (var endFace in endFaces)
                {
                    foreach (var edge in endFace.EdgesAllAsCurves)
                    {
                        if (((edge as Arc).Radius * 2) > res)
                        {
                            res = (edge as Arc).Radius * 2;
                        }
                    }
                }

                if (DoubleUtilities.IsDoublesEqual(res, 0) == false)
                {
                    ifcData.Dimention0 = res;
                    ifcData.Dimention1 = res;
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Same rule as the face overload, applied to the edges of the loops. Callers check
        /// Dimention0 rather than the returned value.
        /// </summary>
        private double CalculateDiameter(InsertElementData ifcData, List<List<Curve>> endLoops)
        {
            var res = 0.0;
            try
            {
                res = ((endLoops[0][0]) as Arc).Radius * 2;
                foreach (var endLoop in endLoops)
                {
                    foreach (var edge in endLoop)
                    {
                        if (((edge as Arc).Radius * 2) > res)
                        {
                            res = (edge as Arc).Radius * 2;
                        }
                    }
                }

                if (DoubleUtilities.IsDoublesEqual(res, 0) == false)
                {
                    ifcData.Dimention0 = res;
                    ifcData.Dimention1 = res;
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Works on the raw Revit faces of a body with fewer than four, or exactly five, faces. The
        /// longest straight edge gives the axis. Edges lying on the planes through its two ends
        /// form two end groups, whose middle points become the location. The widest span in the
        /// first group becomes Dimention0. WHVectors are left for Provide to derive.
        /// </summary>
        private InsertElementData GetShape_Round(Element element, List<Face> faces)
        {
            try
            {
                var ifcData = new InsertElementData();

                PlaneData planData = new PlaneData();
                var edges = new List<PointsPair>();

                foreach (var face in faces)
                {
                    foreach (var item in face.EdgeLoops)
                    {
                        foreach (var edge in item as EdgeArray)
                        {
                            // Only straight edges are kept: an edge whose tessellation yields
                            // exactly two points becomes a PointsPair, and curved edges are
                            // dropped.
                            var Points = (edge as Edge).Tessellate().ToList();
                            if (Points.Count == 2)
                            {
                                edges.Add(new PointsPair(Points[0], Points[1]));
                            }
                        }
                    }
                }

                // Distinct lengths from GetDistance(3), longest first. Lengths are compared with
                // ==, so edges count as equal only when GetDistance(3) returns identical values.
                var distances = edges.Select(item => new { item, dist = item.GetDistance(3) })
                                    .OrderByDescending(b => b.dist)
                                    .Select(b => b.dist)
                                    .Distinct()
                                    .ToList();

                // The body must show exactly two distinct straight-edge lengths; anything else
                // gives null.
                if (distances.Count != 2)
                {
                    return null;
                }

                // The first edge with the longest length is taken as running along the element.
                var edge2 = edges.Select(item => new { item, dist = item.GetDistance(3) })
                                    .Where(b => b.dist == distances[0])
                                    .Select(b => b.item)
                                    .ToList()[0];

                var vector = (edge2.Point1 - edge2.Point0).Normalize();

                // This check runs only when the longer length is less than twice the shorter.
                // Example: lengths 1.0 and 0.6 give 0.4 < 0.6, so it runs; 1.0 and 0.3 give 0.7 >=
                // 0.3, so it is skipped.
                if (distances[0] - distances[1] < distances[1])
                {
                    ///В некоторых случаях получается, что выборка диаметра идет не по настоящему диаметру эллипса
                    var query = edges.Select(item => new { item, vect = item.GetVector() })
                                    .Select(b => new { b, isCollinear = VectorUtils.IsCollinearVectors(b.vect, vector, 0.001) })
                                    .GroupBy(b => b.isCollinear, b => b.b.item)
                                    .Select(g => new { g, first = g.FirstOrDefault() })
                                    .Select(b => new { b, firstDist = b.first.GetDistance(3) })
                                    .Select(b => new { b, count = b.b.g.Count() })
                                    .OrderByDescending(b => b.count)
                                    .Select(b => new { firstDist = b.b.firstDist, key = b.b.b.g.Key, count = b.count, first = b.b.b.first })
                                    .FirstOrDefault();

                    // The query splits the edges into those collinear with the chosen direction
                    // (tolerance 0.001) and the rest, and keeps the larger group; on a tie the
                    // first group found wins. When that group's first edge is not of the longest
                    // length, it replaces edge2, and the direction is taken from it.
                    if (query != null && query.firstDist != distances[0])
                    {
                        edge2 = query.first;
                        vector = (edge2.Point1 - edge2.Point0).Normalize();
                    }
                }

                // Planes are built through the two ends of edge2 from the axis direction, the
                // second with the direction reversed. An edge belongs to an end when both its
                // points lie within 0.001 of their projections on that plane. Group 0 is the
                // Point0 end and group 1 the Point1 end.
                var ePlane1 = PlaneUtils.NewPlane(vector, edge2.Point0);
                var ePlane2 = PlaneUtils.NewPlane(vector.Negate(), edge2.Point1);

                foreach (var edge in edges)
                {
                    var point0 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point0);
                    var point1 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point1);

                    var point2 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point0);
                    var point3 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point1);

                    if (edge.Point0.DistanceTo(point0) < 0.001 &&
                            edge.Point1.DistanceTo(point1) < 0.001)
                    {
                        planData.AddItem(0, ePlane1, edge.Point0);
                        planData.AddItem(0, ePlane1, edge.Point1);
                    }
                    else if (edge.Point0.DistanceTo(point2) < 0.001 &&
                            edge.Point1.DistanceTo(point3) < 0.001)
                    {
                        planData.AddItem(1, ePlane2, edge.Point0);
                        planData.AddItem(1, ePlane2, edge.Point1);
                    }
                }

                // GetMidlePoints supplies the two location points, one per end group.
                var midpoints = planData.GetMidlePoints();
                var minstart = planData.Items[0].Points[0];
                var maxend = planData.Items[0].Points.Select(item => new { item, dist = minstart.DistanceTo(item) })
                                    .OrderByDescending(b => b.dist)
                                    .Select(b => b.item).First();


                ifcData.LocationPoints = new PointsPair(midpoints[0], midpoints[1]);
                // Dimention0 is the distance from the first point of the first group to its
                // farthest point, taken as the diameter. Example: for end vertices on a circle of
                // diameter 0.2, the vertex opposite the first one is farthest, 0.2 away.
                // Dimention1 is not set here.
                ifcData.Dimention0 = minstart.DistanceTo(maxend);
                ifcData.Shape = Shape.round;
                ifcData.Category = (BuiltInCategory)element.Category.Id.IntegerValue;
                return ifcData;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Used for four-face bodies with two cylindrical faces when the flat-end round parser
        /// fails. The longest straight edge of the cylindrical faces gives the axis. Curved edges
        /// of exactly two planar faces are reduced to their first and last tessellated points and
        /// sorted onto the end planes as in GetShape_Round.
        /// </summary>
        private InsertElementData GetShape_Round_Revit(Element element, List<Face> faces)
        {
            try
            {
                var ifcData = new InsertElementData();

                PlaneData planData = new PlaneData();
                var edges = new List<PointsPair>();
                PointsPair edge2 = null;

                var cylinderFaces = faces.Select(item => new { item, cil = item as CylindricalFace })
                    .Where(b => b.cil != null)
                    .Select(b => b.item);

                // Without exactly two cylindrical faces edge2 stays null, the direction step below
                // throws, and the method returns null.
                if (cylinderFaces.Count() == 2)
                {
                    foreach (var cylinderFace in cylinderFaces)
                    {
                        foreach (var item in cylinderFace.EdgeLoops)
                        {
                            foreach (var edge in item as EdgeArray)
                            {
                                var points = (edge as Edge).Tessellate().ToList();
                                if (points.Count == 2)
                                {
                                    edges.Add(new PointsPair(points[0], points[1]));
                                }
                            }
                        }
                    }

                    // Distinct straight-edge lengths, longest first; the first edge of the longest
                    // length becomes edge2.
                    var distances = edges.Select(item => new { item, dist = item.GetDistance(3) })
                        .OrderByDescending(b => b.dist)
                        .Select(b => b.dist)
                        .Distinct()
                        .ToList();

                    edge2 = edges.Select(item => new { item, dist = item.GetDistance(3) })
                        .Where(b => b.dist == distances[0])
                        .Select(b => b.item)
                        .ToList()[0];
                }

                var planarFaces = faces.Select(item => new { item, pf = item as PlanarFace })
                    .Where(b => b.pf != null)
                    .Select(b => b.item);

                // With other than two planar faces, nothing is measured and null is returned.
                if (planarFaces.Count() == 2)
                {
                    var cylindricEdges = new List<PointsPair>();

                    foreach (var planarFace in planarFaces)
                    {
                        foreach (var item in planarFace.EdgeLoops)
                        {
                            foreach (var edge in item as EdgeArray)
                            {
                                var points = (edge as Edge).Tessellate().ToList();
                                // Only curved edges (more than two tessellated points) are kept,
                                // each stored as its end points, so the plane test below checks
                                // just the arc ends.
                                if (points.Count > 2)
                                {
                                    cylindricEdges.Add(new PointsPair(points[0], points[points.Count - 1]));
                                }
                            }
                        }
                    }

                    var vector = (edge2.Point1 - edge2.Point0).Normalize();
                    var ePlane1 = PlaneUtils.NewPlane(vector, edge2.Point0);
                    var ePlane2 = PlaneUtils.NewPlane(vector.Negate(), edge2.Point1);

                    foreach (var edge in cylindricEdges)
                    {
                        var point0 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point0);
                        var point1 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point1);

                        var point2 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point0);
                        var point3 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point1);

                        if (edge.Point0.DistanceTo(point0) < 0.001 &&
                            edge.Point1.DistanceTo(point1) < 0.001)
                        {
                            planData.AddItem(0, ePlane1, edge.Point0);
                            planData.AddItem(0, ePlane1, edge.Point1);
                        }
                        else if (edge.Point0.DistanceTo(point2) < 0.001 &&
                                 edge.Point1.DistanceTo(point3) < 0.001)
                        {
                            planData.AddItem(1, ePlane2, edge.Point0);
                            planData.AddItem(1, ePlane2, edge.Point1);
                        }
                    }

                    // Location and Dimention0 follow the same rules as in GetShape_Round: the
                    // group midpoints, and the widest span from the first point of the first
                    // group.
                    var midpoints = planData.GetMidlePoints();
                    var minstart = planData.Items[0].Points[0];
                    var maxend = planData.Items[0].Points.Select(item => new { item, dist = minstart.DistanceTo(item) })
                        .OrderByDescending(b => b.dist)
                        .Select(b => b.item).First();

                    ifcData.LocationPoints = new PointsPair(midpoints[0], midpoints[1]);
                    ifcData.Dimention0 = minstart.DistanceTo(maxend);
                    ifcData.Shape = Shape.round;
                    ifcData.Category = (BuiltInCategory)element.Category.Id.IntegerValue;
                    return ifcData;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Builds rectangular data around the edge that crosses the host, as found by
        /// GetEdgeByIntersectingWihtHost; when there is none, null is returned. It sets location
        /// points, shape and category only, and dimensions and WHVectors are derived later in
        /// Provide. Any exception gives null.
        /// </summary>
        private InsertElementData GetShape_Rectangular(ElementPair pair, List<Face> faces)
        {
            try
            {
                var lineBetweenHostAndConnectedRoute = GetEdgeByIntersectingWihtHost(pair, faces);

                if (lineBetweenHostAndConnectedRoute != null)
                {
                    var element = pair.CuttingElement.oElement;

                    //плоскости привязанные к выбранной линии
                    PlaneData planData = new PlaneData();

                    InsertElementData interfaceData = new InsertElementData();

                    //собираем лист из пар точек по всем ребрам всех гранях элемента, который вырезающий
                    var edges = CollectEdgesPointPairs(faces);

                    //отсеиваем дубликаты паралельных сторон
                    var distances = edges.Select(item => new { item, dist = item.GetDistance(3) })
                        .OrderByDescending(b => b.dist)
                        .Select(b => b.dist)
                        .Distinct()
                        .ToList();

                    // edge2 starts as the host-crossing edge, and its direction is taken as the
                    // element axis.
                    var edge2 = new PointsPair(CurveUtils.GetEndPoint(lineBetweenHostAndConnectedRoute, 0), CurveUtils.GetEndPoint(lineBetweenHostAndConnectedRoute, 1));
                    var vector = (edge2.Point1 - edge2.Point0).Normalize();

                    // Two or three distinct edge lengths fit a box.
                    // TryParsingBySmallerFrontEndFaces is tried first, and its complete result
                    // wins.
                    if (distances.Count == 3 || distances.Count == 2)
                    {
                        InsertElementData bySmallerFaceData = TryParsingBySmallerFrontEndFaces(pair);
                        if (bySmallerFaceData != null)
                        {
                            return bySmallerFaceData;
                        }

                        // Collects the edges collinear with the axis within 0.001. The first
                        // becomes edge2, and its length is dropped from distances, so distances[0]
                        // then holds the longest length across the axis. An empty match throws and
                        // gives null.
                        var query = edges.Select(item => new { item, vect = item.GetVector() })
                            .Select(b => new { b, dist = b.item.GetDistance(3) })
                            .Where(b => VectorUtils.IsCollinearVectors(vector, b.b.vect, 0.001))
                            .Select(b => new { dist = b.dist, item = b.b.item })
                            .ToList();

                        edge2 = query[0].item;
                        vector = (edge2.Point1 - edge2.Point0).Normalize();
                        var minDist = query[0].dist;

                        // Removes only the first length within 0.001 of minDist. The break must
                        // follow at once, because a List cannot be enumerated further after it is
                        // changed. Example: lengths [1.0, 0.3, 0.2] with an axis edge of 1.0 leave
                        // [0.3, 0.2].
                        foreach (double d in distances)
                        {
                            if (Math.Abs(d - minDist) < 0.001)
                            {
                                distances.Remove(d);
                                break;
                            }
                        }

                        var ePlane1 = PlaneUtils.NewPlane(vector, edge2.Point0);
                        var ePlane2 = PlaneUtils.NewPlane(vector.Negate(), edge2.Point1);

                        // Only edges with the length now in distances[0] are tested against the
                        // end planes. In the example, the 0.3 edges on the two faces across the
                        // axis fill the two groups, whose midpoints become the location.
                        foreach (var edge in edges
                            .Select(item => new { item, dist = item.GetDistance(3) })
                            .Where(b => b.dist == distances[0])
                            .Select(b => b.item)
                            .ToList()
                           )
                        {
                            var point0 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point0);
                            var point1 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point1);

                            var point2 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point0);
                            var point3 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point1);

                            if (edge.Point0.DistanceTo(point0) < 0.001 &&
                                    edge.Point1.DistanceTo(point1) < 0.001)
                            {
                                planData.AddItem(0, ePlane1, edge.Point0);
                                planData.AddItem(0, ePlane1, edge.Point1);
                            }
                            else if (edge.Point0.DistanceTo(point2) < 0.001 &&
                                    edge.Point1.DistanceTo(point3) < 0.001)
                            {
                                planData.AddItem(1, ePlane2, edge.Point0);
                                planData.AddItem(1, ePlane2, edge.Point1);
                            }
                        }

                        var midpoints = planData.GetMidlePoints();

                        interfaceData.LocationPoints = new PointsPair(midpoints[0], midpoints[1]);
                        interfaceData.Shape = Shape.rectangular;
                        interfaceData.Category = (BuiltInCategory)element.Category.Id.IntegerValue;
                        return interfaceData;
                    }
                    else if (distances.Count == 1)
                    {
                        /// Если только одна догадка была сделана, это брус, а не коробка. выбираем случайнный набор ребер, которые паралелльны и находятся в хост объекте
                        if (faces.Count == 6)
                        {
                            // Reached when all edges share one length, as on a cube. Only a
                            // six-face body whose faces all have one area goes on, using the first
                            // edge collinear with the host-crossing edge as edge2. Example: a 0.5
                            // cube has twelve 0.5 edges, and those on the two faces across the
                            // axis fill the end groups.
                            var soloArea = faces[0].Area;
                            var allF = faces.All(f => DoubleUtilities.IsDoublesEqual(f.Area, soloArea));

                            if (allF)
                            {
                                edge2 = edges
                                  .Select(item => new { item, vect = item.GetVector() })
                                  .Select(b => new { b, dist = b.item.GetDistance(3) })
                                  .Where(b => VectorUtils.IsCollinearVectors(vector, b.b.vect, 0.001))
                                  .Select(b => new { dist = b.dist, item = b.b.item })
                                  .ToList()[0].item;

                                var ePlane1 = PlaneUtils.NewPlane(vector, edge2.Point0);
                                var ePlane2 = PlaneUtils.NewPlane(vector.Negate(), edge2.Point1);

                                foreach (var edge in edges
                                    .Select(item => new { item, dist = item.GetDistance(3) })
                                    .Where(b => b.dist == distances[0])
                                    .Select(b => b.item)
                                    .ToList())
                                {
                                    var point0 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point0);
                                    var point1 = ProjectionUtils.PointProjectionOnPlane(ePlane1, edge.Point1);

                                    var point2 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point0);
                                    var point3 = ProjectionUtils.PointProjectionOnPlane(ePlane2, edge.Point1);

                                    if (edge.Point0.DistanceTo(point0) < 0.001 &&
                                            edge.Point1.DistanceTo(point1) < 0.001)
                                    {
                                        planData.AddItem(0, ePlane1, edge.Point0);
                                        planData.AddItem(0, ePlane1, edge.Point1);
                                    }
                                    else if (edge.Point0.DistanceTo(point2) < 0.001 &&
                                            edge.Point1.DistanceTo(point3) < 0.001)
                                    {
                                        planData.AddItem(1, ePlane2, edge.Point0);
                                        planData.AddItem(1, ePlane2, edge.Point1);
                                    }
                                }

                                var midpoints = planData.GetMidlePoints();

                                interfaceData.LocationPoints = new PointsPair(midpoints[0], midpoints[1]);
                                interfaceData.Shape = Shape.rectangular;
                                interfaceData.Category = (BuiltInCategory)element.Category.Id.IntegerValue;
                                return interfaceData;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached for zero or more than three distinct lengths, for failed checks, and after
            // any exception.
            return null;
        }

        /// <summary>
        /// Метод подсчитывающий пары точек для ребер одной грани
        /// </summary>
        /// <param name="faces">грани</param>
        /// <returns>список готовых пар(способ улучшения-Модели)</returns>
        private List<PointsPair> CollectEdgesPointPairs(List<Face> faces)
        {
            // Same straight-edge rule as the round parsers: an edge is kept only when its
            // tessellation has exactly two points. An edge that bounds two of the given faces is
            // listed once for each.
            var edges = new List<PointsPair>();

            //по ребрам (способ улучшения - грани и ребра .GetTessellate(), но мне кажется плохо работает)
            foreach (var face in faces)
            {
                foreach (var item in face.EdgeLoops)
                {
                    foreach (Edge edge in (EdgeArray)item)
                    {
                        var points = edge.Tessellate().ToList();
                        if (points.Count == 2)
                        {
                            edges.Add(new PointsPair(points[0], points[1]));
                        }
                    }
                }
            }

            return edges;
        }

        /// <summary>
        /// Метод, определяющий сторону элемента для дальнейшего парсинга 
        /// при построении слоя смешивания, на основании пересечения трички, проведенной из осей фитинга
        /// с гранями хост объекта
        /// </summary>
        /// <param name="pair">пара элементов (неважно ради чего метод открыт)</param>
        /// <param name="faces">грани обозреваемого элемента</param>
        /// <returns></returns>
        private Curve GetEdgeByIntersectingWihtHost(ElementPair pair, List<Face> faces)
        {
            try
            {
                // The host datum for this pair; when the provider gives null, no edge is tested
                // and null is returned.
                var hostDatumInfo = _hostDatumInfoProvider.Provide(pair);

                if (hostDatumInfo != null)
                {
                    foreach (var face in faces)
                    {
                        foreach (var edgeLoop in face.EdgeLoops)
                        {
                            foreach (Edge edge in (EdgeArray)edgeLoop)
                            {
                                // Each edge is converted with _transformPairLcFunc before the
                                // search. The loops stop at the first edge, in face, loop and edge
                                // order, for which FindIndersections reports both Intersection and
                                // IntersectionOposite, and that edge is returned unconverted.
                                var result = IntersectionResultProvider.FindIndersections(
                                    _transformPairLcFunc.Invoke(pair, edge.AsCurve()),
                                    hostDatumInfo as HostObjectDatumInfo, true);

                                if (result != null && result.Intersection != null && result.IntersectionOposite != null)
                                {
                                    return edge.AsCurve();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
