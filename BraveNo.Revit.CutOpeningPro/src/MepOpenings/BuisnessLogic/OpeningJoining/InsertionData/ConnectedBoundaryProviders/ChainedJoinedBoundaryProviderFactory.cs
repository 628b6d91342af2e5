/*
 * Turns joined-opening insertion data into boundary points through a two-link chain. Walls whose
 * location curve is an arc go to the arc provider, and every other host goes to the planar one.
 * Both providers share one document manager.
 */
using Autodesk.Revit.DB;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.PreJoinOutlineSearch;
using BraveNo.Geometry;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.ConnectedBoundaryProviders
{
    /// <summary>
    /// Builds the boundary provider chain. Order matters: arc walls must be tested first, because
    /// the last link accepts every input.
    /// </summary>
    public class ChainedJoinedBoundaryProviderFactory : IFactory<IValueProvider<JoinOpeningInsertionData, BoundaryPoints>>
    {
        /// <summary>
        /// Passed unchanged to both providers in the chain.
        /// </summary>
        private CutDocumentManager _docH;

        public ChainedJoinedBoundaryProviderFactory(CutDocumentManager docH)
        {
            _docH = docH;
        }

        /// <summary>
        /// Each call builds new provider instances, so nothing is cached between calls.
        /// </summary>
        public IValueProvider<JoinOpeningInsertionData, BoundaryPoints> Construct()
        {
            // A wall whose location curve is not an arc fails this predicate and falls through to
            // the planar link.
            var chainedProvider = new ChainValueProvider<JoinOpeningInsertionData, BoundaryPoints>
            {
                Predicate = p => p.Host.E is Wall && p.Host.E.GetLocationCurveCurve() is Arc,
                ValueProvider = new ArcWallJoinedBoundaryProvider(_docH),
                NextValueProvider = new ChainValueProvider<JoinOpeningInsertionData, BoundaryPoints>
                {
                    Predicate = p=>true,
                    ValueProvider = new PlanarJoinedBoundaryProvider(_docH),
                }
            };

            return chainedProvider;
        }
    }
}
