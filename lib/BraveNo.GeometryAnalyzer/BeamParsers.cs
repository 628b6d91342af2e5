using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Analyzers;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.PositionVectorsCalculators.PositionVectorsByFrameCorrection;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// A beam as the cut parsers see it: the element, its side directions and bounding planes,
    /// and its length measured on its solids.
    /// </summary>
    public interface IParsedElement
    {
        Element E { get; }
        PositionVectors PV { get; }
        BoundingPlanes BP { get; }
        double L_by_Solids { get; }
        Curve LC_by_Solids { get; }
    }

    public interface IPositionVectorsCalculator
    {
        PositionVectors Calculate(Element element);
    }

    public interface IBeamParserWithMarkingCollector
    {
        IParsedElement Parse(Element element);
    }

    public interface IBoundingPlanesParser
    {
        BoundingPlanes Parse(PositionVectors positionVectors, List<FaceInfo> faces, Transform transform);
    }

    public interface ISolidExtractor
    {
        List<Solid> Get(Element element, Transform transform, Func<Element, Transform, List<Solid>> solidsProvider);
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.PositionVectorsCalculators.PositionVectorsByFrameCorrection
{
    /// <summary>
    /// Turns a beam's side directions to match the frame it belongs to.
    /// </summary>
    public interface IPositionVectorsByFrameAdjuster
    {
        PositionVectors Adjust(PositionVectors positionVectors, FrameVectorBase frameVectors, BoundingPlanes frameBP);
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations.MarkingInfoCollectors
{
    public interface IMarkingInfoCollector
    {
    }

    /// <summary>
    /// Marks the beam's marking points from its bounding planes.
    /// </summary>
    public class MarkingInfoPointCollectorBoundingPlanesBased : IMarkingInfoCollector
    {
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations
{
    /// <summary>
    /// A parsed beam.
    /// </summary>
    public class ParsedElement : IParsedElement
    {
        public Element E { get; set; }
        public PositionVectors PV { get; set; }
        public BoundingPlanes BP { get; set; }
        public double L_by_Solids { get; set; }
        public Curve LC_by_Solids { get; set; }
    }

    /// <summary>
    /// Gives the calculator of the first pair whose predicate accepts the element.
    /// </summary>
    public class PositionVectorsCalculatorsProvider : IValueProvider<Element, IPositionVectorsCalculator>
    {
        private readonly List<Tuple<Func<Element, bool>, IPositionVectorsCalculator>> _calculators;

        public PositionVectorsCalculatorsProvider(List<Tuple<Func<Element, bool>, IPositionVectorsCalculator>> calculators)
        {
            _calculators = calculators;
        }

        public IPositionVectorsCalculator Provide(Element item)
        {
            return _calculators.FirstOrDefault(c => c.Item1(item))?.Item2;
        }
    }
    /// <summary>
    /// Parses a beam into its side directions and the planes that bound its solids.
    /// </summary>
    public class BeamParserOnlyBoundingPlanes : IBeamParserWithMarkingCollector
    {
        public IValueProvider<Element, IPositionVectorsCalculator> PositionVectorsCalculatorProvider { get; set; }
        public ISolidExtractor SolidsExtractor { get; set; }
        public IValueProvider<List<Solid>, List<FaceInfo>> BeamFacesCollector { get; set; }
        public IBoundingPlanesParser BoundaryPlanesParser { get; set; }
        public IMarkingInfoCollector MarkingCollector { get; set; }
        public IPositionVectorsByFrameAdjuster BeamPositionVectorsByFrameAdjuster { get; set; }
        public FrameVectorBase FrameVectors { get; set; }
        public BoundingPlanes FrameBP { get; set; }

        /// <summary>
        /// Null when the element has no calculator, no solids or no bounding planes. The length
        /// is the distance between the end planes, and the location line runs between them
        /// through the middle of the section.
        /// </summary>
        public IParsedElement Parse(Element element)
        {
            PositionVectors pv = PositionVectorsCalculatorProvider?.Provide(element)?.Calculate(element);
            if (pv == null)
                return null;
            if (BeamPositionVectorsByFrameAdjuster != null && FrameVectors != null)
                pv = BeamPositionVectorsByFrameAdjuster.Adjust(pv, FrameVectors, FrameBP);
            var solids = SolidsExtractor.Get(element, pv.AppliedTransform, SolidUtilities.GetVisibleSolids);
            var faces = BeamFacesCollector.Provide(solids);
            BoundingPlanes bp = BoundaryPlanesParser.Parse(pv, faces, Transform.Identity);
            if (bp == null)
                return null;
            XYZ start = PointUtils.GetMiddlePoint(BoundingPlanes.Corner(bp.Left, bp.Front, bp.Bottom), BoundingPlanes.Corner(bp.Left, bp.Back, bp.Top));
            XYZ end = start + pv.Right.Normalize() * bp.Right.DistanceTo(start);
            return new ParsedElement()
            {
                E = element,
                PV = pv,
                BP = bp,
                L_by_Solids = start.DistanceTo(end),
                LC_by_Solids = Line.CreateBound(start, end),
            };
        }
    }

    /// <summary>
    /// Side directions of a beam from its location line and its up direction: Right along the
    /// line, the top up, the front (table side) at right x up.
    /// </summary>
    public class BeamPositionVectorsCalculator : IPositionVectorsCalculator
    {
        public PositionVectors Calculate(Element element)
        {
            XYZ right, up;
            Transform t = (element as Instance)?.GetTransform() ?? Transform.Identity;
            if (element.Location is LocationCurve lc && lc.Curve is Line line)
            {
                right = line.Direction.Normalize();
                up = t.BasisZ - right * t.BasisZ.DotProduct(right);
                if (up.IsZeroLength())
                    up = t.BasisX - right * t.BasisX.DotProduct(right);
                up = up.Normalize();
            }
            else
            {
                right = t.BasisX;
                up = t.BasisZ;
            }
            return Create(right, up);
        }

        internal static PositionVectors Create(XYZ right, XYZ up)
        {
            return PositionVectors.Create(right, up, right.CrossProduct(up));
        }
    }

    /// <summary>
    /// A direct shape has no location line: its side directions are the model axes.
    /// </summary>
    public class PositionVectorsCalculatorForDirectShape : IPositionVectorsCalculator
    {
        public PositionVectors Calculate(Element element)
        {
            return BeamPositionVectorsCalculator.Create(XYZ.BasisX, XYZ.BasisZ);
        }
    }

    /// <summary>
    /// The planes, one per side direction, that touch the faces' points farthest in that
    /// direction; null without faces.
    /// </summary>
    public class BoundingPlanesParser : IBoundingPlanesParser
    {
        public BoundingPlanes Parse(PositionVectors positionVectors, List<FaceInfo> faces, Transform transform)
        {
            var points = faces?.SelectMany(f => f.EdgesAllAsCurves).SelectMany(c => c.Tessellate()).ToList();
            if (positionVectors == null || points == null || points.Count == 0)
                return null;
            if (transform != null && !transform.IsIdentity)
                points = points.Select(transform.OfPoint).ToList();
            Plane Bound(XYZ v) => v == null ? null : PlaneUtils.NewPlane(v.Normalize(), points.OrderByDescending(p => p.DotProduct(v)).First());
            return new BoundingPlanes()
            {
                Left = Bound(positionVectors.Left),
                Right = Bound(positionVectors.Right),
                TableSide = Bound(positionVectors.TableSide),
                TopSide = Bound(positionVectors.TopSide),
                FenceSide = Bound(positionVectors.FenceSide),
                FenceSideOp = Bound(positionVectors.FenceSideOp),
            };
        }
    }

    public class SimpleFaceInfoCollectorFromSolids : IValueProvider<List<Solid>, List<FaceInfo>>
    {
        public List<FaceInfo> Provide(List<Solid> item)
        {
            return item?.SelectMany(s => s.Faces.Cast<Face>()).Select(f => new FaceInfo(f, f.Reference, null)).ToList() ?? new List<FaceInfo>();
        }
    }

    /// <summary>
    /// The element's solids as the given function reads them, moved by the transform.
    /// </summary>
    public class JoinedSolidExtractor : ISolidExtractor
    {
        public List<Solid> Get(Element element, Transform transform, Func<Element, Transform, List<Solid>> solidsProvider)
        {
            return solidsProvider(element, transform) ?? new List<Solid>();
        }
    }

    /// <summary>
    /// The same for imported (IFC) elements.
    /// </summary>
    public class JoinedSolidExtractorIFC : JoinedSolidExtractor
    {
    }
}
