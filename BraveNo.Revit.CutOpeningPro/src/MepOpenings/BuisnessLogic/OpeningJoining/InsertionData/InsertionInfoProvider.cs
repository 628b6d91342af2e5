/*
 * Builds the placement data for one opening that replaces a group of openings. It runs a fixed
 * chain of injected providers: initial info, then boundary points for each pair, then the
 * insertion plane, then width/height vectors, then the joined boundary. Each step writes its
 * result into the same JoinOpeningInsertionData object, and the next step reads it, so the order
 * of the steps cannot change. A null result or an exception at any step ends the chain and yields
 * null.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.Providers;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData
{
    public class InsertionInfoProvider : IValueProvider<List<ElementPair>, JoinOpeningInsertionData>
    {
        private CutDocumentManager _docH;
        private IValueProvider<List<ElementPair>, JoinOpeningInsertionData> _initialInfoProvider;
        private IValueProvider<ElementPair, OpeningBoundaryPoints> _openingBoundaryPointsProvider;
        IValueProvider<JoinOpeningInsertionData, Plane> _planeProvider;
        private IValueProvider<JoinOpeningInsertionData, MepCurveWHVectors> _connectedBoudaryWHProvider;
        private IValueProvider<JoinOpeningInsertionData, BoundaryPoints> _connectedBoudaryProvider;

        public InsertionInfoProvider(
            CutDocumentManager docH,
            IValueProvider<List<ElementPair>, JoinOpeningInsertionData> initialInfoProvider,
            IValueProvider<ElementPair, OpeningBoundaryPoints> openingBoundaryPointsProvider,
            IValueProvider<JoinOpeningInsertionData, Plane> planeProvider,
            IValueProvider<JoinOpeningInsertionData, MepCurveWHVectors> connectedBoudaryWHProvider,
            IValueProvider<JoinOpeningInsertionData, BoundaryPoints> connectedBoudaryProvider)
        {
            _docH = docH;
            _initialInfoProvider = initialInfoProvider;
            _openingBoundaryPointsProvider = openingBoundaryPointsProvider;
            _planeProvider = planeProvider;
            _connectedBoudaryWHProvider = connectedBoudaryWHProvider;
            _connectedBoudaryProvider = connectedBoudaryProvider;
        }


        /// <summary>
        /// Returns the data object only when every stage gave a non-null result. Any exception from
        /// a provider is swallowed, and the caller sees it as null, just like a failed stage.
        /// </summary>
        public JoinOpeningInsertionData Provide(List<ElementPair> elementPairs)
        {
            try
            {
                var initialInfo = _initialInfoProvider.Provide(elementPairs);
                if (initialInfo != null)
                {
                    // collect point from each opening
                    initialInfo.OpeningsBoundaryPoints = CollectBoundaryPoints(elementPairs);
                    // If no pair produced boundary points, the chain stops here and the plane
                    // provider is never called.
                    if (!CollectionUtils.IsNullOrEmptyIList(initialInfo.OpeningsBoundaryPoints))
                    {
                        // The plane provider receives the whole object, so it can read the
                        // boundary points stored just above.
                        initialInfo.InsertionPlane = _planeProvider.Provide(initialInfo);
                        if (initialInfo.InsertionPlane != null)
                        {
                            // Computed after the plane is set, since this provider reads the
                            // partly filled object.
                            initialInfo.WHVectors = _connectedBoudaryWHProvider.Provide(initialInfo);
                            if (initialInfo.WHVectors != null)
                            {
                                // The last stage. Its result is the joined boundary that the
                                // caller uses for the new opening's size and direction.
                                initialInfo.Boundary = _connectedBoudaryProvider.Provide(initialInfo);
                                if (initialInfo.Boundary!=null)
                                {
                                    return initialInfo;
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

        /// <summary>
        /// Calls the boundary-points provider once per pair, in list order, and keeps only the
        /// non-null results. An empty input gives an empty list, which Provide treats as failure.
        /// </summary>
        private List<OpeningBoundaryPoints> CollectBoundaryPoints(List<ElementPair> elementPairs)
        {
            List<OpeningBoundaryPoints> bounds = new List<OpeningBoundaryPoints>();
            foreach (var j in elementPairs)
            {
                var b = _openingBoundaryPointsProvider.Provide(j);
                if(b != null)
                {
                    bounds.Add(b);
                }
            }
            return bounds;
        }
    }
}
