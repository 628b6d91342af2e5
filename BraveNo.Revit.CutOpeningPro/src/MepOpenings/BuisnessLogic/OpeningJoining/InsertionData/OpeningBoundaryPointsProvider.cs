/*
 * Computes the outline of one opening instance in its insertion plane, plus a copy shifted through
 * the opening's depth. The injected provider supplies width, height and depth directions. Whether
 * the diameter parameter exists decides between a round outline and a rectangular one. A non-zero
 * sum of depth and depth offset produces the shifted copy. Exceptions leave whichever sides were
 * computed so far. A result object is always returned, though either side may be null.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.GeometryUtils;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Geometry;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData
{
    public class OpeningBoundaryPointsProvider : IValueProvider<ElementPair, OpeningBoundaryPoints>
    {
        private CutDocumentManager _docH;
        /// <summary>
        /// Supplies the in-plane width and height directions and the depth direction used below; a
        /// null result or a missing vector leaves both sides null.
        /// </summary>
        private IValueProvider<ElementPair, MepCurveWHVectors> _openingWhProvider;
        public OpeningBoundaryPointsProvider(CutDocumentManager docH, IValueProvider<ElementPair, MepCurveWHVectors> openingWhProvider)
        {
            _docH = docH;
            _openingWhProvider = openingWhProvider;
        }

        public OpeningBoundaryPoints Provide(ElementPair pair)
        {
            // Both sides start null and are returned inside a new OpeningBoundaryPoints even when
            // computation fails.
            BoundaryPoints openingInsertingPlaneBoundaryPoints = null;
            BoundaryPoints openingInsertingPlaneBoundaryPointsOffseted = null;
            try
            {
                // Used only as a switch: the presence of the diameter parameter selects the round
                // outline.
                var diameter = ParameterUtils.GetParameter(pair.oElement, GlobalParametersOpenings.D_ParameterName);
                var openingWhVectors = _openingWhProvider.Provide(pair);
                if (openingWhVectors?.WidthVector != null)
                {
                    if (openingWhVectors?.HeigthVector != null)
                    {
                        if (diameter != null)
                        {
                            openingInsertingPlaneBoundaryPoints = CalculateRoundBoundaryPoints(pair, openingWhVectors.WidthVector, openingWhVectors.HeigthVector);
                        }
                        else
                        {
                            openingInsertingPlaneBoundaryPoints = CalculateRectBoundaryPoints(pair, openingWhVectors.WidthVector, openingWhVectors.HeigthVector);
                        }
                        if (openingInsertingPlaneBoundaryPoints != null)
                        {
                            Parameter depthParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
                            Parameter depthOffsetParam = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_DepthOffset);
                            // Total shift through the opening, e.g. depth 0.5 plus offset 0.1
                            // moves every boundary point 0.6 along BasisVector.
                            var depth = depthParam.GetParameterValueAsDoubleNotNullable() + depthOffsetParam.GetParameterValueAsDoubleNotNullable();
                            // A zero total depth leaves OpositeSide null rather than duplicating
                            // the insertion side.
                            if (!depth.IsDoublesEqual(0))
                            {
                                openingInsertingPlaneBoundaryPointsOffseted = openingInsertingPlaneBoundaryPoints.CreateOffseted(Transform.CreateTranslation(openingWhVectors.BasisVector * depth));
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return new OpeningBoundaryPoints { InsertionSide = openingInsertingPlaneBoundaryPoints, OpositeSide = openingInsertingPlaneBoundaryPointsOffseted };
        }

        /// <summary>
        /// Builds a circular outline: left and right points lie one diameter apart along wV, and
        /// top and bottom lie one diameter apart along hV. E.g. diameter 1 at the origin with wV
        /// (1,0,0) and hV (0,0,1) gives left (-0.5,0,0), right (0.5,0,0), top (0,0,0.5) and bottom
        /// (0,0,-0.5).
        /// </summary>
        private BoundaryPoints CalculateRoundBoundaryPoints(ElementPair elementPair, XYZ wV, XYZ hV)
        {
            BoundaryPoints boundaryPoints = null;
            if (wV != null && hV != null)
            {
                var center = LocationUtils.GetLocationPointPoint(elementPair.oElement);
                if (center != null)
                {
                    double diameter = ParameterUtils.GetParameter(elementPair.oElement, GlobalParametersOpenings.D_ParameterName).AsDouble();
                    var leftPoint = center + wV.Negate() * (diameter / 2);
                    var rightPoint = leftPoint + wV * diameter;
                    var topPoint = center + hV * (diameter / 2);
                    var bottomPoint = topPoint + hV.Negate() * diameter;
                    // Two arcs share the left and right end points and pass through top and
                    // bottom, so together they trace the full circle.
                    Arc upperArc = CurveUtils.NewArc(leftPoint, rightPoint, topPoint);
                    Arc lowerArc = CurveUtils.NewArc(leftPoint, rightPoint, bottomPoint);
                    List<XYZ> upperPoints = upperArc.Tessellate().ToList();
                    List<XYZ> lowerPoints = lowerArc.Tessellate().ToList();
                    boundaryPoints = new BoundaryPoints { LeftToRightV = wV, BottomToTop = hV };
                    boundaryPoints.TessalatedPoints = new List<XYZ>();
                    boundaryPoints.TessalatedPoints.AddRange(upperPoints);
                    boundaryPoints.TessalatedPoints.AddRange(lowerPoints);
                    // The four extreme points are added explicitly; the distinct-point pass that
                    // follows drops the duplicates already produced by tessellating the arc ends.
                    boundaryPoints.TessalatedPoints.Add(leftPoint);
                    boundaryPoints.TessalatedPoints.Add(rightPoint);
                    boundaryPoints.TessalatedPoints.Add(topPoint);
                    boundaryPoints.TessalatedPoints.Add(bottomPoint);
                    boundaryPoints.TessalatedPoints = PointUtils.GetDistinctPoints(boundaryPoints.TessalatedPoints);
                    // The extreme points along wV and hV fill BLP, BRP, BCP and TCP; here BLP and
                    // BRP are the leftmost and rightmost points rather than corners, and TLP, TRP
                    // and C are left unset.
                    MostDistantPointsInView mostDistantPoints = ElementGeometryBoundaryUtils.GetMostDistantPoints(boundaryPoints.TessalatedPoints, wV, hV);
                    if (mostDistantPoints != null)
                    {
                        boundaryPoints.BLP = mostDistantPoints.Left;
                        boundaryPoints.BRP = mostDistantPoints.Right;
                        boundaryPoints.BCP = mostDistantPoints.Bottom;
                        boundaryPoints.TCP = mostDistantPoints.Top;
                    }
                }
            }
            return boundaryPoints;
        }

        /// <summary>
        /// Builds the four corners of a width-by-height rectangle around the location point. E.g.
        /// width 2 and height 1 at the origin with wV (1,0,0) and hV (0,0,1) give bottom-left
        /// (-1,0,-0.5), top-left (-1,0,0.5), bottom-right (1,0,-0.5) and top-right (1,0,0.5).
        /// </summary>
        private BoundaryPoints CalculateRectBoundaryPoints(ElementPair elementPair, XYZ wV, XYZ hV)
        {
            BoundaryPoints boundaryPoints = null;
            if (wV != null && hV != null)
            {
                var center = LocationUtils.GetLocationPointPoint(elementPair.oElement);
                if (center != null)
                {
                    Parameter heightParam = ParameterUtils.GetParameter(elementPair.oElement, GlobalParametersOpenings.h_ParameterName);
                    Parameter widthParam = ParameterUtils.GetParameter(elementPair.oElement, GlobalParametersOpenings.b_ParameterName);
                    double height = heightParam.AsDouble();
                    double width = widthParam.AsDouble();
                    var bottomLeft = center + wV.Negate() * (width / 2) + hV.Negate() * (height / 2);
                    var topLeft = bottomLeft + hV * height;
                    var bottomRight = bottomLeft + wV * width;
                    var topRight = topLeft + wV * width;
                    boundaryPoints = new BoundaryPoints { BLP = bottomLeft, TLP = topLeft, BRP = bottomRight, TRP = topRight, C = center, LeftToRightV = wV, BottomToTop = hV };
                }
            }
            return boundaryPoints;
        }
    }
}
