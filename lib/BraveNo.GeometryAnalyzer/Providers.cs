using Autodesk.Revit.DB;
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.GeometryAnalyzer.ValueObjects;

namespace BraveNo.GeometryAnalyzer.Providers.FrameVectorsProviders
{
    /// <summary>
    /// Builds the chain that gives a host its frame: a straight wall faces out (its
    /// orientation) with its location line running left to right and up as bottom to top; a
    /// floor, roof or ceiling faces up with the model X and Y axes across it.
    /// </summary>
    public class HostObjectFrameVectorsProviderChainedFactory
    {
        public IValueProvider<Element, FrameVectorBase> Construct()
        {
            return new ChainValueProvider<Element, FrameVectorBase>()
            {
                Predicate = e => e is Wall wall && (wall.Location as LocationCurve)?.Curve is Line,
                ValueProvider = new WallFrameVectorsProvider(),
                NextValueProvider = new ChainValueProvider<Element, FrameVectorBase>()
                {
                    Predicate = e => e is CeilingAndFloor || e is RoofBase,
                    ValueProvider = new HorizontalHostFrameVectorsProvider(),
                },
            };
        }

        private class WallFrameVectorsProvider : IValueProvider<Element, FrameVectorBase>
        {
            public FrameVectorBase Provide(Element item)
            {
                var wall = (Wall)item;
                var line = (Line)((LocationCurve)wall.Location).Curve;
                return FrameVectorBase.Create(wall.Orientation, line.Direction, XYZ.BasisZ);
            }
        }

        private class HorizontalHostFrameVectorsProvider : IValueProvider<Element, FrameVectorBase>
        {
            public FrameVectorBase Provide(Element item)
            {
                return FrameVectorBase.Create(XYZ.BasisZ, XYZ.BasisX, XYZ.BasisY);
            }
        }
    }
}
