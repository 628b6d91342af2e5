using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation
{
    /// <summary>
    /// Глубину проёма если там структурный каркас и само вхождение не полное
    /// </summary>
    public class ForStructuralInWallIfNotFullDepthProvider : IValueProvider<OpeningCreationData, double>
    {
        /// <inheritdoc />
        public double Provide(OpeningCreationData item)
        {
            // Whether the intersection point lies on the cutting element's curve decides which
            // side is used. The same test picks the matching face below.
            var localCuttingElementCurve = item.Pair.CuttingElement.LC.Clone();
            var intersectionPoint = localCuttingElementCurve.IsOnCurve(item.InsertionData.IntersectionPoint) ?
                item.InsertionData.IntersectionPoint :
                item.InsertionData.IntersectionOppositePoint;
            // The face and the point must come from the same side, or the plane built from them
            // would not pass through the real entry.
            var face = localCuttingElementCurve.IsOnCurve(item.InsertionData.IntersectionPoint) ?
                item.InsertionData.InsertionFace :
                item.InsertionData.InsertionOppositeFace;
            var insertionFaceNormal = face.GetNormal();
            var valueForNotFull = CalculateDepthForNotFullInterference(
                item.Pair,
                intersectionPoint,
                insertionFaceNormal
                );
            // Zero means the point-based estimate found nothing behind the face or failed. In that
            // case the host thickness is used instead.
            if (valueForNotFull > 0)
            {
                return valueForNotFull;
            }
            return (double)(item?.InsertionData?.HostDatum?.AdditionalData?["HostThickness"] ?? 0.0);
        }
        /// <summary>
        /// Расчитывает толщину проёма как наибольшее растояние от двух точек пересечения до границ элемента-врезки (при условии, что пара неполнего пересечения и врезанный элемент - это каркас)
        /// </summary>
        /// <param name="pair">ЭП</param>
        /// <param name="insertionPoint">Точка вхождения</param>
        /// <param name="insertionFaceNormal">Нормаль в точке вхождения</param>
        /// <returns>Значение глубины или 0, если что-то пошло не так</returns>
        public static double CalculateDepthForNotFullInterference(ElementPair pair, XYZ insertionPoint, XYZ insertionFaceNormal)
        {
            try
            {
                // The point on the cutting element's line nearest the entry point is the centre
                // for all nine test points. A curve that is not a Line becomes null here.
                var closestPoint = PointUtils.GetNearestPoint(pair.CuttingElement.LC as Line, insertionPoint);
                if (closestPoint != null)
                {
                    // точка выше центра дальней грани
                    var pointP1 = PointUtils.OffsetPoint(closestPoint, pair.Dimentions.Dim1 / 2, pair.HeightVector.GetXYZ());
                    // точка ниже центра дальней грани
                    var pointP2 = PointUtils.OffsetPoint(closestPoint, pair.Dimentions.Dim1 / 2, pair.HeightVector.GetXYZ().Negate());
                    // точка левее центра дальней грани
                    var pointP3 = PointUtils.OffsetPoint(closestPoint, pair.Dimentions.Dim2 / 2, pair.WidthVector.GetXYZ());
                    // точка правее центра дальней грани
                    var pointP4 = PointUtils.OffsetPoint(closestPoint, pair.Dimentions.Dim2 / 2, pair.WidthVector.GetXYZ().Negate());

                    // точка выше центра ближен грани, левее центра дальней грани
                    var pointP5 = PointUtils.OffsetPoint(pointP1, pair.Dimentions.Dim2 / 2, pair.WidthVector.GetXYZ());
                    // точка выше центра ближен грани, правее центра дальней грани
                    var pointP6 = PointUtils.OffsetPoint(pointP1, pair.Dimentions.Dim2 / 2, pair.WidthVector.GetXYZ().Negate());
                    // точка ниже центра ближен грани, левее центра дальней грани
                    var pointP7 = PointUtils.OffsetPoint(pointP2, pair.Dimentions.Dim2 / 2, pair.WidthVector.GetXYZ());
                    // точка ниже центра ближен грани, правее центра дальней грани
                    var pointP8 = PointUtils.OffsetPoint(pointP2, pair.Dimentions.Dim2 / 2, pair.WidthVector.GetXYZ().Negate());
                    // There are nine points: the centre, four side midpoints offset by half of
                    // Dim1 along the height vector and half of Dim2 along the width vector, and
                    // four corners built from the height midpoints.
                    List<XYZ> pointsForTest = new List<XYZ>
                    {
                        closestPoint, pointP1, pointP2, pointP3,
                        pointP4, pointP5, pointP6, pointP7,
                        pointP8
                    };
                    var plane = PlaneUtils.NewPlane(insertionFaceNormal, insertionPoint);
                    // Points in front of the entry plane along its normal are dropped, so only
                    // points behind the face count toward depth.
                    pointsForTest.RemoveAll(x => PlaneUtils.IsPointInFrontOfPlaneByNormal(x, plane, true));
                    if (!CollectionUtils.IsNullOrEmptyIList(pointsForTest))
                    {
                        // Depth is the largest distance from a remaining point to the entry plane.
                        // For example, a corner 0.3 behind the plane and a centre 0.1 behind it
                        // give 0.3.
                        var maxDepth = double.MinValue;
                        foreach (var pointForTest in pointsForTest)
                        {
                            var projectedPoint = ProjectionUtils.PointProjectionOnPlane(plane, pointForTest);
                            var distance = pointForTest.DistanceTo(projectedPoint);
                            if (DoubleUtilities.IsMoreOrEqual(distance, maxDepth))
                            {
                                maxDepth = distance;
                            }
                        }
                        return maxDepth;
                    }
                }
            }
            catch
            {
                //если что-то пошло не так с точками мы полетим на стандартную глубину
            }
            // Reached when there is no nearest point, when no test point lies behind the face, or
            // when the point work threw and was swallowed above.
            return 0;
        }
    }
}
