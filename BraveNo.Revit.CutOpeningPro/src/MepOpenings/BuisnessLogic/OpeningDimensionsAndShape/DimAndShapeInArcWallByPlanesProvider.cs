/*
 * Computes the width, height, depth and face offset of a cut opening placed in a curved wall whose
 * faces are cylindrical. Exported openings keep their stored sizes. For other openings, Provide
 * moves the element's half sizes out from its centre into four corner points and casts unbound
 * lines through them along the element direction. Those lines are intersected with the insertion
 * plane, with both cylindrical faces and with an end plane set by CalculateDepth. All these
 * points, projected onto the host width and height directions, give W and H. CalculateFaceOffset
 * then measures how far the opening's corners stand off the curved insertion face.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape
{
    /// <summary>
    /// Produces one DimensionsAndShape per OpeningCreationData and reads the two cylindrical faces
    /// from AdditionalData under the keys "InsertionFacePlane" and "InsertionOpositeFacePlane".
    /// </summary>
    public class DimAndShapeInArcWallByPlanesProvider : IValueProvider<OpeningCreationData, DimensionsAndShape>
    {
        private CutDocumentManager _docH;
        /// <summary>
        /// Built once from the thickness chain factory; its result seeds Depth and is the lower
        /// bound that CalculateDepth returns.
        /// </summary>
        private IValueProvider<OpeningCreationData, double> _depthCalculator;
        private IValueProvider<OpeningCreationData, DeltaWH> _deltaWhProvider;
        public DimAndShapeInArcWallByPlanesProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _depthCalculator = new ThicknessChainedProviderFactory().Construct();
            _deltaWhProvider = new DeltaHWProvider();
        }


        /// <summary>
        /// Shape and the thickness-based Depth are set first, so CalculateDepth below can compare
        /// its measured depth against that thickness.
        /// </summary>
        public DimensionsAndShape Provide(OpeningCreationData item)
        {
            var dimAndShape = new DimensionsAndShape();
            dimAndShape.Shape = item.Pair.CurrentElementForm;
            dimAndShape.Depth = _depthCalculator.Provide(item);

            // Exported openings keep their inserted sizes: Dim1 becomes H and Dim2 becomes W, and
            // FaceOffset keeps its default.
            if (item.Pair.OpeningStatus == OpeningType.Exported)
            {
                dimAndShape.H = item.Pair.InsertedDimentions.Dim1;
                dimAndShape.W = item.Pair.InsertedDimentions.Dim2;
            }
            else
            {
                _deltaWhProvider.Provide(item);

                var w = 0.0;
                var h = 0.0;
                DimensionsAndShape.GetWH(item.Pair, out w, out h); //NOTE: returns half, need to calculate
                // Doubled to full sizes, so each corner below sits w/2 and h/2 from the centre;
                // for example, halves of 0.25 and 0.5 give w 0.5 and h 1.0.
                h = h * 2;
                w = w * 2;

                // Direction from the element's entry point to its exit point, so the corner lines
                // follow the element through the wall.
                var normalVector = VectorUtils.GetVector(item.InsertionData.IntersectionPoint, item.InsertionData.IntersectionOppositePoint);
                //Вирахувати нові точки з урахуванням довжин шляхом перенесення точок
                var midH = item.InsertionData.IntersectionPoint + item.Pair.WHV.HeigthVector * h / 2;
                // Mirror of midH below the centre; tL and tR are built from midH, and bL and bR
                // from this point, each shifted half the width along WidthVector.
                var tLMidessPoint = item.InsertionData.IntersectionPoint + item.Pair.WHV.HeigthVector.Negate() * h / 2;
                var tL = midH + item.Pair.WHV.WidthVector.Negate() * w / 2
                    ;

                var tR = midH + item.Pair.WHV.WidthVector * w / 2;

                var bL = tLMidessPoint + item.Pair.WHV.WidthVector.Negate() * w / 2;
                var bR = tLMidessPoint + item.Pair.WHV.WidthVector * w / 2;


                // Unbound lines reach both wall faces and the planes built below, however far away
                // they lie.
                var line1 = LineUtils.NewLineUnbound(tL, normalVector);
                var line2 = LineUtils.NewLineUnbound(tR, normalVector);
                var line3 = LineUtils.NewLineUnbound(bL, normalVector);
                var line4 = LineUtils.NewLineUnbound(bR, normalVector);

                // Flat plane through the insertion point, used to catch where the corner lines
                // cross the insertion side.
                var intersecPlane = PlaneUtils.NewPlane(item.InsertionData.InsertionPointNormal, item.InsertionData.InsertionPoint);
                var intsecPointTL = IntersectionUtils.CurvePlaneIntersection(line1, intersecPlane, true);
                var intsecPointTR = IntersectionUtils.CurvePlaneIntersection(line2, intersecPlane, true);
                var intsecPointBL = IntersectionUtils.CurvePlaneIntersection(line3, intersecPlane, true);
                var intsecPointBR = IntersectionUtils.CurvePlaneIntersection(line4, intersecPlane, true);

                var face = item.InsertionData.AdditionalData["InsertionFacePlane"] as CylindricalFace;

                // When a line crosses the cylinder more than once, the hit nearest its own corner
                // is kept; when there is no hit, the entry stays null.
                var fintersectPointTLF = IntersectionUtils.FindIntersectionMethod(line1, face)?.OrderBy(x => x.DistanceTo(tL)).FirstOrDefault();
                var fintersectPointTRF = IntersectionUtils.FindIntersectionMethod(line2, face)?.OrderBy(x => x.DistanceTo(tR)).FirstOrDefault();
                var fintersectPointBLF = IntersectionUtils.FindIntersectionMethod(line3, face)?.OrderBy(x => x.DistanceTo(bL)).FirstOrDefault();
                var fintersectPointBRF = IntersectionUtils.FindIntersectionMethod(line4, face)?.OrderBy(x => x.DistanceTo(bR)).FirstOrDefault();

                var face2 = item.InsertionData.AdditionalData["InsertionOpositeFacePlane"] as CylindricalFace;

                var fintersectPointTLOS = IntersectionUtils.FindIntersectionMethod(line1, face2)?.OrderBy(x => x.DistanceTo(tL)).FirstOrDefault();
                var fintersectPointTROS = IntersectionUtils.FindIntersectionMethod(line2, face2)?.OrderBy(x => x.DistanceTo(tR)).FirstOrDefault();
                var fintersectPointBLOS = IntersectionUtils.FindIntersectionMethod(line3, face2)?.OrderBy(x => x.DistanceTo(bL)).FirstOrDefault();
                var fintersectPointBROS = IntersectionUtils.FindIntersectionMethod(line4, face2)?.OrderBy(x => x.DistanceTo(bR)).FirstOrDefault();

                // Uses the unexpanded w and h; CalculateDepth widens them by the cut offsets
                // itself.
                var tl = CalculateDepth(h, w, dimAndShape, item);
                var points = new List<XYZ>() {item.InsertionData.IntersectionPoint, item.InsertionData.IntersectionOppositePoint, intsecPointTL, intsecPointTR, intsecPointBL, intsecPointBR, fintersectPointTLF, fintersectPointTRF,
                                fintersectPointBLF ,fintersectPointBRF, fintersectPointTLOS, fintersectPointTROS, fintersectPointBLOS ,fintersectPointBROS};


                // Parallel plane pushed tl along the reversed insertion normal to mark the far end
                // of the opening; for example, tl of 0.8 puts it 0.8 behind the insertion point.
                var normalPlane = PlaneUtils.NewPlane(item.InsertionData.InsertionPointNormal.Negate(), item.InsertionData.InsertionPoint + item.InsertionData.InsertionPointNormal.Negate() * tl);

                var endPointTL = IntersectionUtils.CurvePlaneIntersection(line1, normalPlane, true);
                var endPointTR = IntersectionUtils.CurvePlaneIntersection(line2, normalPlane, true);
                var endPointBL = IntersectionUtils.CurvePlaneIntersection(line3, normalPlane, true);
                var endPointBR = IntersectionUtils.CurvePlaneIntersection(line4, normalPlane, true);

                points.Add(endPointTL);
                points.Add(endPointTR);
                points.Add(endPointBL);
                points.Add(endPointBR);
                // Lines through the insertion point along the host width and height; projecting
                // every point onto them and sorting lets the first and last projections span the
                // full extent.
                var vectorWL = LineUtils.NewLineUnbound(item.InsertionData.InsertionPoint, item.InsertionData.WVonHost);
                var vectorHG = LineUtils.NewLineUnbound(item.InsertionData.InsertionPoint, item.InsertionData.HVonHost);

                var ptSWL = ProjectionUtils.GetPointsProjectedPerpendicular(vectorWL, points);
                ptSWL = PointUtils.SortPointsInDirection(ptSWL, item.InsertionData.WVonHost);

                var ptSHG = ProjectionUtils.GetPointsProjectedPerpendicular(vectorHG, points);
                ptSHG = PointUtils.SortPointsInDirection(ptSHG, item.InsertionData.HVonHost);

                // Width and height are the distance between the outermost projections, so they
                // cover the corners on both faces and on both planes.
                dimAndShape.W = ptSWL.First().DistanceTo(ptSWL.Last());
                dimAndShape.H = ptSHG.First().DistanceTo(ptSHG.Last());

                // 2.0 * 2.0 / 304.8 turns 4 mm into feet (about 0.0131), added to tl as clearance.
                var faceToOpenningDistance = 0 + 2.0 * 2.0 / 304.8;
                dimAndShape.Depth = tl + faceToOpenningDistance;
                // Points from the insertion point to its projection on the end plane, that is,
                // along the reversed insertion normal, and sets the direction CalculateFaceOffset
                // casts along.
                var vector = VectorUtils.GetVector(item.InsertionData.InsertionPoint, ProjectionUtils.PointProjectionOnPlane(normalPlane, item.InsertionData.InsertionPoint));
                // FaceOffset is computed from the measured W and H, before any defined-size
                // override.
                dimAndShape.FaceOffset = CalculateFaceOffset(item, vector, dimAndShape) + 0.0066;

                // For defined sizes, W and H fall back to the doubled element sizes, while Depth
                // and FaceOffset keep the values derived from the measured extents.
                if (item.Pair.OpeningDimensionsType == OpeningSizeType.DefinedSize)
                {
                    dimAndShape.W = w;
                    dimAndShape.H = h;
                }
            }
            return dimAndShape;
        }
        /// <summary>
        /// Returns the larger of the provider's thickness depth and the spread, along the insertion
        /// normal, of the corner hits on both cylindrical faces after the corners are widened by
        /// the cut offsets.
        /// </summary>
        private double CalculateDepth(double h, double w, DimensionsAndShape dimAndShape, OpeningCreationData item)
        {
            // cTH and cBH both read AdditionalTopCutOffset and apply only to rectangles; any other
            // shape gets 0.
            var cTH = item.Pair.CurrentElementForm == OpeningShape.Rectangle
                   ? item.Pair.AdditionalTopCutOffset
                   : 0;
            var cBH = item.Pair.CurrentElementForm == OpeningShape.Rectangle
                ? item.Pair.AdditionalTopCutOffset
                : 0;
            // cW is added to the full width and height, so each side moves out by cW/2.
            var cW = item.Pair.CutOffset;
            var normalVector = VectorUtils.GetVector(item.InsertionData.IntersectionPoint, item.InsertionData.IntersectionOppositePoint);
            //Вирахувати нові точки з урахуванням довжин шляхом перенесення точок
            var tLPoint = item.InsertionData.IntersectionPoint + item.Pair.WHV.HeigthVector * (h + cW + cTH) / 2;
            var bLPoint = item.InsertionData.IntersectionPoint + item.Pair.WHV.HeigthVector.Negate() * (h + cW + cBH) / 2;
            var tL = tLPoint + item.Pair.WHV.WidthVector.Negate() * (w + cW) / 2;
            var tR = tLPoint + item.Pair.WHV.WidthVector * (w + cW) / 2;

            var bL = bLPoint + item.Pair.WHV.WidthVector.Negate() * (w + cW) / 2;
            var bR = bLPoint + item.Pair.WHV.WidthVector * (w + cW) / 2;

            var line1 = LineUtils.NewLineUnbound(tL, normalVector);
            var line2 = LineUtils.NewLineUnbound(tR, normalVector);
            var line3 = LineUtils.NewLineUnbound(bL, normalVector);
            var line4 = LineUtils.NewLineUnbound(bR, normalVector);

            var face = item.InsertionData.AdditionalData["InsertionFacePlane"] as CylindricalFace;

            var fintersectPointTLF = IntersectionUtils.FindIntersectionMethod(line1, face)?.OrderBy(x => x.DistanceTo(tL)).FirstOrDefault(); 
            var fintersectPointTRF = IntersectionUtils.FindIntersectionMethod(line2, face)?.OrderBy(x => x.DistanceTo(tR)).FirstOrDefault(); ;
            var fintersectPointBLF = IntersectionUtils.FindIntersectionMethod(line3, face)?.OrderBy(x => x.DistanceTo(bL)).FirstOrDefault(); ;
            var fintersectPointBRF = IntersectionUtils.FindIntersectionMethod(line4, face)?.OrderBy(x => x.DistanceTo(bR)).FirstOrDefault(); ;

            var face2 = item.InsertionData.AdditionalData["InsertionOpositeFacePlane"] as CylindricalFace;

            var fintersectPointTLOS = IntersectionUtils.FindIntersectionMethod(line1, face2)?.OrderBy(x => x.DistanceTo(tL)).FirstOrDefault();
            var fintersectPointTROS = IntersectionUtils.FindIntersectionMethod(line2, face2)?.OrderBy(x => x.DistanceTo(tR)).FirstOrDefault();
            var fintersectPointBLOS = IntersectionUtils.FindIntersectionMethod(line3, face2)?.OrderBy(x => x.DistanceTo(bL)).FirstOrDefault();
            var fintersectPointBROS = IntersectionUtils.FindIntersectionMethod(line4, face2)?.OrderBy(x => x.DistanceTo(bR)).FirstOrDefault();
            
            // Null face hits stay in the list alongside the insertion point and the opposite
            // intersection point.
            var points = new List<XYZ>() { item.InsertionData.InsertionPoint, item.InsertionData.IntersectionOppositePoint, fintersectPointTLF, fintersectPointTRF,
                                    fintersectPointBLF ,fintersectPointBRF, fintersectPointTLOS, fintersectPointTROS, fintersectPointBLOS ,fintersectPointBROS};
            
            var calcMaxV = CalculateDepthByDistanceBetweenPlanesInPoints(points, item.InsertionData.InsertionPointNormal);
            // The measured spread never drops below the thickness depth; a spread of 0.5 against a
            // Depth of 0.66 returns 0.66.
            if (calcMaxV < dimAndShape.Depth)
                calcMaxV = dimAndShape.Depth;

            return calcMaxV ;
        }

        /// <summary>
        /// Returns 0 when the four corners lie on the insertion face; otherwise it returns the
        /// largest corner-to-face distance along openingToHostDir.
        /// </summary>
        private double CalculateFaceOffset(OpeningCreationData item, XYZ openingToHostDir, DimensionsAndShape dimAndShape)
        {
            var face = item.InsertionData.AdditionalData["InsertionFacePlane"] as CylindricalFace;

            // Corners are centred on the insertion point in host directions, using the final W and
            // H.
            var tLPoint = item.InsertionData.InsertionPoint + item.InsertionData.HVonHost * (dimAndShape.H) / 2;
            var bLPoint = item.InsertionData.InsertionPoint + item.InsertionData.HVonHost.Negate() * (dimAndShape.H) / 2;
            var tL = tLPoint + item.InsertionData.WVonHost.Negate() * (dimAndShape.W) / 2;
            var tR = tLPoint + item.InsertionData.WVonHost * (dimAndShape.W) / 2;

            var bL = bLPoint + item.InsertionData.WVonHost.Negate() * (dimAndShape.W) / 2;
            var bR = bLPoint + item.InsertionData.WVonHost * (dimAndShape.W) / 2;

            // Each corner casts a line along openingToHostDir and keeps its nearest hit on the
            // insertion face.
            var fintersectPointTLF = IntersectionUtils.FindIntersectionMethod(LineUtils.NewLineUnbound(tL, openingToHostDir), face)?.OrderBy(x => x.DistanceTo(tL)).FirstOrDefault(); 
            var openingToModelDist1 = VectorUtils.GetVector(tL, fintersectPointTLF);
            var fintersectPointTRF = IntersectionUtils.FindIntersectionMethod(LineUtils.NewLineUnbound(tR, openingToHostDir), face)?.OrderBy(x => x.DistanceTo(tR)).FirstOrDefault();

            var openingToModelDist2 = VectorUtils.GetVector(tR, fintersectPointTRF);
            var fintersectPointBLF = IntersectionUtils.FindIntersectionMethod(LineUtils.NewLineUnbound(bL, openingToHostDir), face)?.OrderBy(x => x.DistanceTo(bL)).FirstOrDefault();

            var openingToModelDist3 = VectorUtils.GetVector(bL, fintersectPointBLF);
            var fintersectPointBRF = IntersectionUtils.FindIntersectionMethod(LineUtils.NewLineUnbound(bR, openingToHostDir), face)?.OrderBy(x => x.DistanceTo(bR)).FirstOrDefault(); ;

            var openingToModelDist4 = VectorUtils.GetVector(bR, fintersectPointBRF);
            // When every corner-to-hit vector matches openingToHostDir within 0.0001, the offset
            // is taken as 0.
            if (PointUtils.IsTwoPointsEqualByDoubleComparison(openingToHostDir, openingToModelDist1 , 0.0001) 
                && PointUtils.IsTwoPointsEqualByDoubleComparison(openingToHostDir, openingToModelDist2, 0.0001)
                && PointUtils.IsTwoPointsEqualByDoubleComparison(openingToHostDir, openingToModelDist3, 0.0001)
                && PointUtils.IsTwoPointsEqualByDoubleComparison(openingToHostDir, openingToModelDist4, 0.0001))
                return 0;

            // A corner with no hit measures against itself and adds 0; for example, corner
            // distances of 0.02, 0.05, 0 and 0.03 give 0.05.
            return new List<double>() { tL?.DistanceTo(fintersectPointTLF??tL)??0, tR?.DistanceTo(fintersectPointTRF ?? tR) ?? 0, bL?.DistanceTo(fintersectPointBLF ?? bL) ?? 0, bR?.DistanceTo(fintersectPointBRF ?? bR) ?? 0 }.Max();
        }

        /// <summary>
        /// Gives the spread of the points along the normal as the largest distance between parallel
        /// planes through any two points.
        /// </summary>
        private double CalculateDepthByDistanceBetweenPlanesInPoints(List<XYZ> allPoints, XYZ insertionPointNormal)
        {
            try
            {
                // An empty list or a null normal returns 0.
                if (!allPoints.IsNullOrEmptyIList() && insertionPointNormal != null)
                {
                    List<Plane> planes = new();
                    allPoints.ForEach(x => planes.Add(PlaneUtils.NewPlane(insertionPointNormal, x)));

                    // With a single point no pair is compared, so double.MinValue is returned;
                    // CalculateDepth then replaces it with the thickness depth.
                    var maxDist = double.MinValue;
                    // Every ordered pair is visited, so each distance is measured twice; the cost
                    // grows with the square of the point count.
                    for (int i = 0; i < planes.Count; i++)
                    {
                        for (int j = 0; j < planes.Count; j++)
                        {
                            if (i != j)
                            {
                                var dist = PlaneUtils.GetDistanceBetweenPlanes(planes[i], planes[j]);
                                if (dist > maxDist)
                                    maxDist = dist;
                            }
                        }
                    }
                    return maxDist;
                }
            }
            catch { }
            // Also reached when any step throws, because the empty catch turns a failure into a
            // depth of 0.
            return 0;
        }
    }
}
