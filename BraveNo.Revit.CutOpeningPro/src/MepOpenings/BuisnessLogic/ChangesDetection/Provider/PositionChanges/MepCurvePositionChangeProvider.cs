/*
 * Detects whether the cutting element of a pair has moved off the line it had when the opening was
 * made. The stored location line is compared with the current location curve, which comes from a
 * cached provider and is transformed into host coordinates. A match in either direction, or the
 * stored line lying on the current curve extended to infinity, means no change. Joined openings
 * store the result on each sub pair and become Unjoin when any sub pair moved.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.DimensionsChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges
{
    /// <summary>
    /// Provide changes when cutting element position changes.
    /// </summary>
    public class MepCurvePositionChangeProvider
    : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        #region Fields

        private CutDocumentManager _docH;

        /// <summary>
        /// Gives the cutting element's current location curve for a pair; it is constructed as a
        /// cached provider over the document manager.
        /// </summary>
        private IValueProvider<ElementPair, Curve> _locationCurveProvider;

        /// <summary>
        /// Maps a curve into the host's coordinate system for a pair, so both compared lines are in
        /// the same space.
        /// </summary>
        private Func<ElementPair, Curve, Curve> _transformPairLc;
        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructor

        public MepCurvePositionChangeProvider(
            CutDocumentManager docH)
        {
            _docH = docH;
            _locationCurveProvider = new LocationCurveCachedProvider(docH);
            _transformPairLc = ElementPairUtils.GetTransformeLcToHostCoordinates;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns an empty list or a list with a single change; exceptions leave it empty.
        /// </summary>
        public List<ElementChangeType> Provide(ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                var mepCurveIntersectionChangeProvider = CheckMepCurveIntersections(item);
                if (mepCurveIntersectionChangeProvider != ElementChangeType.None)
                {
                    result.Add(mepCurveIntersectionChangeProvider);
                }
            }
            catch
            {
            }
            return result;
        }

        private ElementChangeType CheckMepCurveIntersections(
            ElementPair item)
        {
            var result = ElementChangeType.None;
            try
            {
                if (item.IsJoined)
                {
                    foreach (var subElementPair in item.SubElementPairs)
                    {
                        // Each non-deleted sub pair's state is overwritten with the comparison
                        // result, including None, so any earlier state other than Delete is
                        // replaced on every run.
                        if (subElementPair != null &&
                            subElementPair.PairStateType != ElementChangeType.Delete)
                        {
                            subElementPair.PairStateType =
                                CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(
                                    subElementPair);
                        }
                    }

                    // Only CuttingElementChangedPosition on a sub pair splits the joined opening;
                    // otherwise the parent gets None.
                    if (item.SubElementPairs.Any(x => x.PairStateType == ElementChangeType.CuttingElementChangedPosition))
                    {
                        return ElementChangeType.Unjoin;
                    }
                }
                else
                {
                    return CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(item);
                }
            }
            catch
            {
            }
            return result;
        }

        private ElementChangeType
            CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(
            ElementPair elementPair)
        {
            var result = ElementChangeType.None;

            try
            {
                if (elementPair.CuttingElement != null)
                {
                    //New LocationLine start and end points.
                    var locationLineGeometry = elementPair.CuttingElement.LocationLine.GetGeometryLine();

                    //Provide LocationLine curve.
                    var lineOfIntersection = _locationCurveProvider.Provide(elementPair);

                    if (lineOfIntersection != null)
                    {
                        //Transform LocationLine curve to Host coordinates.
                        lineOfIntersection = _transformPairLc(elementPair, lineOfIntersection);

                        // Curves that are equal in either direction within 0.0001 mean the element
                        // did not move.
                        if (lineOfIntersection != null && locationLineGeometry != null &&
                            CurveUtils.IsCurvesEqualAnyDirection(locationLineGeometry, lineOfIntersection, 0.0001))
                        {
                            return result;
                        }
                        // The copy is made unbound so the curve returned by the transform stays
                        // bounded. A null curve from the transform makes this line throw, and the
                        // result stays None.
                        var currLocCurve = lineOfIntersection.Clone();
                        currLocCurve.MakeUnbound();
                        // Testing against the unbound curve accepts a stored line that lies
                        // anywhere along the current line's direction, within 0.001. A cutting
                        // element that was only lengthened or shortened along its axis therefore
                        // counts as unchanged.
                        if (CurveUtils.IsOnCurve(locationLineGeometry, currLocCurve, 0.001))
                        {
                            //No changes
                            return result;
                        }
                        else
                        {
                            // Any other difference, such as a sideways shift or a change of angle,
                            // reports the move.
                            result = ElementChangeType.CuttingElementChangedPosition;
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        #endregion Methods
    }
}
