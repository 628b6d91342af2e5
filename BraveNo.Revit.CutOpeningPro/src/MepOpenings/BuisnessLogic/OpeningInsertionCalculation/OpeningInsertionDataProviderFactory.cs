/*
 * Builds the provider that computes opening insertion data for an element pair. Construct picks a
 * cached or uncached host-datum provider according to the constructor flag. It then nests links
 * that test the pair as a straight wall, an arc wall, a simple floor/ceiling/roof or structural
 * framing, each with its own insertion-data provider, and ends with an empty provider giving null.
 * All four data providers share the same host-datum provider instance.
 */
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation
{
    public class OpeningInsertionDataProviderFactory : IFactory<IValueProvider<ElementPair, IOpeningInsertionData>, CutDocumentManager>
    {
        /// <summary>
        /// Read on every Construct call to choose between HostDatumCachedChainFactory and
        /// HostDatumChainFactory.
        /// </summary>
        private bool _useCachedDatatumInfoProvider;
        /// <summary>
        /// Turns a pair and a host datum into intersections. It is handed to the wall and
        /// floor/ceiling/roof providers, but not to the structural framing provider.
        /// </summary>
        private IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> _intersectionResultProvider;

        public OpeningInsertionDataProviderFactory(bool useCachedDatatumInfoProvider, IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> intersectionResultProvider)
        {
            _useCachedDatatumInfoProvider = useCachedDatatumInfoProvider;
            _intersectionResultProvider = intersectionResultProvider;
        }

        public IValueProvider<ElementPair, IOpeningInsertionData> Construct(CutDocumentManager docH)
        {
            IValueProvider<ElementPair, IHostDatumInfo> _provider = null;

            // A new host-datum provider is built on each call, so whatever it keeps lasts only as
            // long as the chain returned here.
            if (_useCachedDatatumInfoProvider)
            {
                _provider = new HostDatumCachedChainFactory().Construct(docH);
            }
            else
            {
                _provider = new HostDatumChainFactory().Construct(docH);
            }

            // The links run in the same order as in OpeningCreatorProviderFactory and use the same
            // static predicates. A pair that gets insertion data from a given branch here will
            // therefore take the matching creation branch there.
            var result = new ChainValueProvider<ElementPair, IOpeningInsertionData>()
            {
                Predicate = SimpleWallInsertionDataProvider.IsSimpleWall,
                ValueProvider = new SimpleWallInsertionDataProvider(docH, _provider, _intersectionResultProvider),
                NextValueProvider = new ChainValueProvider<ElementPair, IOpeningInsertionData>()
                {
                    Predicate = ArcWallInsertionDataProvider.IsArcWall,
                    ValueProvider = new ArcWallInsertionDataProvider(docH, _provider, _intersectionResultProvider),
                    NextValueProvider = new ChainValueProvider<ElementPair, IOpeningInsertionData>()
                    {
                        Predicate = SimpleFloorCeilingRoofInsertionDataProvider.IsSimpleFloorCeilingRoof,
                        ValueProvider = new SimpleFloorCeilingRoofInsertionDataProvider(docH, _provider, _intersectionResultProvider),
                        NextValueProvider = new ChainValueProvider<ElementPair, IOpeningInsertionData>()
                        {
                            Predicate = StructuralFramingInsertionDataProvider.IsStructuralFraming,
                            ValueProvider = new StructuralFramingInsertionDataProvider(docH, _provider),
                            NextValueProvider = new EmptyInsertionDataProvider()
                        }
                    }
                }
            };
            return result;
        }
    }
}
