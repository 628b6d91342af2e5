/*
 * Computes the width and height offsets of an opening from the two points where the cutting
 * element meets the host. Provide reads the host's width and height direction vectors from the
 * insertion data. For each vector that is not null, it calls CalculateDelta with the intersection
 * point and the opposite intersection point. A null vector leaves that offset at its default of 0.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation
{
    /// <summary>
    /// Механизм расчёта смещения для проёма
    /// </summary>
    public class DeltaHWProvider : IValueProvider<OpeningCreationData, DeltaWH>
    {
        public DeltaWH Provide(OpeningCreationData item)
        {
            DeltaWH deltaWH = new DeltaWH();
            var plane = PlaneUtils.NewPlane(item.InsertionData.InsertionPointNormal, item.InsertionData.IntersectionPoint);

            if (item.InsertionData.WVonHost != null)
            {
                deltaWH.W = CalculateDelta(item.InsertionData.WVonHost, item.InsertionData.IntersectionPoint, item.InsertionData.IntersectionOppositePoint);
            }
            if (item.InsertionData.HVonHost != null)
            {
                deltaWH.H = CalculateDelta(item.InsertionData.HVonHost, item.InsertionData.IntersectionPoint, item.InsertionData.IntersectionOppositePoint);
            }
            return deltaWH;
        }
        /// <summary>
        /// Расчитывает смещение на основании проекции точки на вектор высоты/ширины.
        /// </summary>
        /// <param name="sideVectorOnHost">вектор высота/ширина</param>
        /// <param name="point">точка</param>
        /// <param name="pointOpposite">точка с противоположной границы врезки</param>
        public static double CalculateDelta(XYZ sideVectorOnHost, XYZ point, XYZ pointOpposite)
        {
            if (sideVectorOnHost != null
                && point != null
                && pointOpposite != null)
            {
                // The plane passes through point and uses the side vector as its normal, so
                // projecting a point onto it removes that point's displacement along the side
                // direction.
                var planeSide = PlaneUtils.NewPlane(
                  sideVectorOnHost,
                  point
                  );

                var projectedPointOnPlaneSide = ProjectionUtils.PointProjectionOnPlane(planeSide, point);
                var projectedPointOnPlaneSideOpposite = ProjectionUtils.PointProjectionOnPlane(planeSide, pointOpposite);

                // Point lies on the plane, so its own distance is zero. The opposite point's
                // distance is its offset from point along the side vector: if the points are 0.3
                // apart along that direction and 1.0 apart across it, the result is 0.3.
                var deltaSideDistance = projectedPointOnPlaneSide.DistanceTo(point);
                var deltaSideDistanceOpposite = projectedPointOnPlaneSideOpposite.DistanceTo(pointOpposite);

                // Taking the larger of the two distances returns the opposite point's offset,
                // whichever of the two arguments carries it.
                return Math.Max(deltaSideDistance, deltaSideDistanceOpposite);
            }
            // A null vector or a null point gives 0, the same result as no offset.
            return 0;
        }
    }
}
