/*
 * Builds a beam parser whose parts are fixed: a position-vector calculator chosen per element by
 * predicate, a joined-solid extractor, a face collector, a bounding-planes parser and a
 * bounding-planes-based marking collector. Only the three frame-related settings come from the
 * arguments, so each constructed parser differs only in those.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using System;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers
{
    public class BeamParserOnlyBoundigPlanesProvider : IFactory<IBeamParserWithMarkingCollector, IBeamParserWithMarkingCollectorProviderArgs>
    {

        public IBeamParserWithMarkingCollector Construct(IBeamParserWithMarkingCollectorProviderArgs args)
        {
            return new BeamParserOnlyBoundingPlanes()
            {
                PositionVectorsCalculatorProvider = new PositionVectorsCalculatorsProvider(
                                                                                   new System.Collections.Generic.List<Tuple<Func<Autodesk.Revit.DB.Element, bool>, IPositionVectorsCalculator>>()
                                                                                   {
                                                                                        new Tuple<Func<Autodesk.Revit.DB.Element, bool>, IPositionVectorsCalculator>(element => !(element is Autodesk.Revit.DB.DirectShape), new Implementations.BeamPositionVectorsCalculator()),
                                                                                        new Tuple<Func<Autodesk.Revit.DB.Element, bool>, IPositionVectorsCalculator>(element => element is Autodesk.Revit.DB.DirectShape, new Implementations.PositionVectorsCalculatorForDirectShape())
                                                                                   }
                                                                                   ),

                SolidsExtractor = new JoinedSolidExtractor(),
                BeamFacesCollector = new SimpleFaceInfoCollectorFromSolids(),
                BoundaryPlanesParser = new BoundingPlanesParser(),
                MarkingCollector = new MarkingInfoPointCollectorBoundingPlanesBased(),
                BeamPositionVectorsByFrameAdjuster = args?.PositionVectorsByFrameAdjuster,
                FrameVectors = args?.FrameVectors,
                FrameBP = args?.FrameBP,
            };
        }
    }
}
