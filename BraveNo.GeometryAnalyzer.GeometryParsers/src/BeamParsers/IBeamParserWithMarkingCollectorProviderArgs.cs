/*
 * Carries the frame vectors, frame bounding planes and frame adjuster that the beam-parser factory
 * copies into each parser it constructs.
 */
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.PositionVectorsCalculators.PositionVectorsByFrameCorrection;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers
{
    public class IBeamParserWithMarkingCollectorProviderArgs
    {
        /// <summary>
        /// The setters are private and only the constructor assigns them, so the three values
        /// cannot change once the object exists.
        /// </summary>
        public FrameVectorBase FrameVectors { get; private set; }
        public BoundingPlanes FrameBP { get; private set; }
        public IPositionVectorsByFrameAdjuster PositionVectorsByFrameAdjuster { get; private set; }
        
        public IBeamParserWithMarkingCollectorProviderArgs(FrameVectorBase frameVectors, BoundingPlanes frameBP, IPositionVectorsByFrameAdjuster positionVectorsByFrameAdjuster)
        {
            this.FrameVectors = frameVectors;
            this.FrameBP = frameBP;
            this.PositionVectorsByFrameAdjuster = positionVectorsByFrameAdjuster;
        }
    }

}
