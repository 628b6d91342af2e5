/*
 * Decides what should happen to an opening when its cutting element may no longer pass through the
 * host. It recalculates the pair, asks for fresh insertion data, and returns Delete when no
 * insertion point can be found, unless the cutting element's curve still crosses the opening's
 * bounding box. Where the crossing still exists, the decision is handed to
 * MepCurvePositionChangeProvider, which reports a moved cutting element. Joined openings are
 * checked sub pair by sub pair and become Unjoin when any sub pair is marked for deletion.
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
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges
{
    /// <summary>
    /// Provide changes when cutting element does not intersect MepCurve.
    /// </summary>
    public class MepCurveIntersectionCheckChangeProvider
        : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        #region Fields

        private CutDocumentManager _docH;

        /// <summary>
        /// Refreshes a pair from the current model before its insertion data is requested.
        /// </summary>
        private IValueProvider<ElementPair, ElementPair> _elementPairRecalculationProvider;

        private IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;

        private MepCurvePositionChangeProvider _mepCurvePositionChangeProvider;
        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructor

        public MepCurveIntersectionCheckChangeProvider(
            CutDocumentManager docH,
            IValueProvider<ElementPair, IOpeningInsertionData> insertionDataProvider)
        {
            _docH = docH;
            _elementPairRecalculationProvider = new RecalculatedPairProvider(docH, new PairInfoFillerProvider(docH));
            _insertionDataProvider = insertionDataProvider;
            _mepCurvePositionChangeProvider = new MepCurvePositionChangeProvider(docH);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Copies the non-empty result of the check into a new list; any exception gives an empty
        /// list.
        /// </summary>
        public List<ElementChangeType> Provide(ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                var mepCurveIntersectionChangeProvider = CheckMepCurveIntersections(item);
                if (!CollectionUtils.IsNullOrEmptyIList(mepCurveIntersectionChangeProvider))
                {
                    result.AddRange(mepCurveIntersectionChangeProvider);
                }
            }
            catch
            {
            }
            return result;
        }

        private List<ElementChangeType> CheckMepCurveIntersections(
            ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                if (item.IsJoined)
                {
                    // Sub pairs already marked Delete are skipped. For the others, the first
                    // reported change, if any, replaces the stored state, and an empty result
                    // keeps the state as it was.
                    foreach (var subElementPair in item.SubElementPairs)
                    {
                        if (subElementPair != null &&
                            subElementPair.PairStateType != ElementChangeType.Delete)
                        {
                            var pairStateType = CheckCuttingElemntLocationLineIntersection(subElementPair, item);
                            if (!CollectionUtils.IsNullOrEmptyIList(pairStateType))
                            {
                                subElementPair.PairStateType = pairStateType[0];
                            }
                        }
                    }

                    // One deleted sub pair is enough to split the joined opening; sub pairs that
                    // only moved do not produce a change for the parent here.
                    if (item.SubElementPairs.Any(x => x.PairStateType == ElementChangeType.Delete))
                    {
                        result.Add(ElementChangeType.Unjoin);
                    }
                }
                else
                {
                    // A single pair has no parent, so the opening element must come from the pair
                    // itself.
                    return CheckCuttingElemntLocationLineIntersection(item, null);
                }
            }
            catch
            {
            }
            return result;
        }

        private List<ElementChangeType> CheckCuttingElemntLocationLineIntersection(
            ElementPair item,
            ElementPair parent)
        {
            var result = new List<ElementChangeType>();
            try
            {
                // With no cutting element or no host element the list stays empty, which reads as
                // no change rather than as Delete.
                if (item.CuttingElement?.oElement != null)
                {
                    if (item.HostElement?.oElement != null)
                    {
                        var pair = _elementPairRecalculationProvider.Provide(item);
                        // The pair stays a candidate when either its exclusion category is None or
                        // its exclusion reason is NotExcluded; otherwise it is marked Delete.
                        if (pair.ExcludeCategory == ExcludeCategory.None ||
                            pair.ExcludeReason == ExcludeReason.NotExcluded)
                        {
                            var insertionData = _insertionDataProvider.Provide(pair);
                            // This branch covers both null insertion data and a null insertion
                            // point.
                            if (insertionData?.InsertionPoint is null)
                            {
                                // A sub pair without its own opening element uses the joined
                                // parent's element, so the joined opening's bounding box is tested
                                // instead.
                                var element = item.oElement is null ? parent?.oElement : item.oElement;
                                var boundingBox = BoundingBoxUtils.GetBoundingBox(element);

                                if (boundingBox != null)
                                {
                                    var solid = boundingBox.GetBoundingBoxAsSolid();
                                    if (solid != null)
                                    {
                                        // The recalculated cutting element's curve is intersected
                                        // with the opening's bounding box turned into a solid. Any
                                        // hit means the element still passes through the opening,
                                        // so the result comes from the position check instead of
                                        // Delete.
                                        var intersections = solid.IntersectWithCurve(
                                            pair.CuttingElement.LC,
                                            new SolidCurveIntersectionOptions());
                                        if (intersections != null &&
                                            intersections.ToList()?.Count > 0)
                                        {
                                            return _mepCurvePositionChangeProvider.Provide(item);
                                        }
                                        else
                                        {
                                            solid.Dispose();
                                        }
                                    }
                                }
                            }

                            // Reached when the box test found no crossing or was not run. Missing
                            // data or a missing point gives Delete, while a found point defers to
                            // the position check with the original pair, not the recalculated one.
                            if (insertionData != null)
                            {
                                if (insertionData.InsertionPoint is null)
                                {
                                    result.Add(ElementChangeType.Delete);
                                }
                                else
                                {
                                    result = _mepCurvePositionChangeProvider.Provide(item);
                                }
                            }
                            else
                            {
                                result.Add(ElementChangeType.Delete);
                            }
                        }
                        else
                        {
                            result.Add(ElementChangeType.Delete);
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
