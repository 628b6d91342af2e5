/*
 * Assembles a two-step chain that picks how the insertion plane for a joined opening is built.
 * Hosts that are walls with an arc location curve go to ArcWallPlaneProvider. Otherwise, if the
 * resolved host face is planar, PlaneByPlanarFaceProvider is used. Both providers share the same
 * document container.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.Geometry;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.InsertionPlaneProvider
{
    public class ChainedPlaneProviderFactory : IFactory<IValueProvider<JoinOpeningInsertionData, Plane>>
    {
        private DocumentContainer _docH;
        public ChainedPlaneProviderFactory(DocumentContainer docH)
        {
            _docH = docH;
        }
        public IValueProvider<JoinOpeningInsertionData, Plane> Construct()
        {
            // The arc-wall test runs before the planar-face test, so a curved wall is routed to
            // the arc provider whatever type its face has. Both predicates read the Host and F
            // fields filled by InitialJoinInfoProvider.
            return new ChainValueProvider<JoinOpeningInsertionData, Plane>
            {
                Predicate = item => item.Host.E is Wall wall && wall.GetLocationCurveCurve() is Arc,
                ValueProvider = new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.InsertionPlaneProvider.ArcWallPlaneProvider(_docH),
                NextValueProvider = new ChainValueProvider<JoinOpeningInsertionData, Plane>
                {
                    Predicate = item => item.F is PlanarFace,
                    ValueProvider = new BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.InsertionPlaneProvider.PlaneByPlanarFaceProvider(_docH)
                }
            };
        }
    }
}
