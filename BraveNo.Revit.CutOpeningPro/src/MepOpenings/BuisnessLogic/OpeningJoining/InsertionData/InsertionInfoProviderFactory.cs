/*
 * Builds the InsertionInfoProvider chain from concrete providers that all share the same
 * CutDocumentManager. Each Construct call creates a new set of provider instances.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.ConnectedBoundaryProviders;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.InsertionPlaneProvider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.WHforJoinProvider;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.Providers;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData
{
    public class InsertionInfoProviderFactory : IFactory<IValueProvider<List<ElementPair>, JoinOpeningInsertionData>>
    {
        private CutDocumentManager _docH;

        public InsertionInfoProviderFactory(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public IValueProvider<List<ElementPair>, JoinOpeningInsertionData> Construct()
        {
            // Per-pair width/height vectors. They are used only by the boundary-points provider
            // below and are not handed to InsertionInfoProvider directly.
            IValueProvider<ElementPair, MepCurveWHVectors> openingWHPs = new OpeningWhProvider(_docH);
            var initialInfoProvider = new InitialJoinInfoProvider(_docH);
            var openingBoundaryPointsProvider = new OpeningBoundaryPointsProvider(_docH, openingWHPs);
            // The plane provider and the joined-boundary provider come from their own factories,
            // so their internal chains are built here as well.
            var planeProvider = new ChainedPlaneProviderFactory(_docH).Construct();
            var connectedBoudaryWHProvider = new ConnectedBoudaryWHVectorsProvider(_docH);
            var connectedBoudaryProvider = new ChainedJoinedBoundaryProviderFactory(_docH).Construct();
            // The argument order must match the constructor: initial info, boundary points, plane,
            // WH vectors, joined boundary.
            return new InsertionInfoProvider(_docH, initialInfoProvider, openingBoundaryPointsProvider, planeProvider, connectedBoudaryWHProvider, connectedBoudaryProvider);
        }
    }
}
