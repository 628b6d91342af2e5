/*
 * Assembles the host datum provider for an element pair as nested ChainValueProvider links, each
 * pairing a Predicate test on the pair with a datum provider and a NextValueProvider. The links
 * nest in the order simple wall, arc wall, simple floor/ceiling/roof, structural framing. The
 * innermost NextValueProvider is EmptyDatumProvider, whose Provide returns null. All four real
 * providers receive the same CutDocumentManager.
 */
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation
{
    public class HostDatumChainFactory : IFactory<IValueProvider<ElementPair, IHostDatumInfo>, CutDocumentManager>
    {
        public IValueProvider<ElementPair, IHostDatumInfo> Construct(CutDocumentManager docH)
        {
            // Each call creates a fresh chain with fresh providers, and the predicates are the
            // static tests of the insertion-data providers rather than tests defined here. The
            // simple-wall link sits ahead of the arc-wall link, so if a host satisfied both tests,
            // the nesting order would decide which provider builds its datum.
            return new ChainValueProvider<ElementPair, IHostDatumInfo>()
            {
                Predicate = SimpleWallInsertionDataProvider.IsSimpleWall,
                ValueProvider = new Providers.SimpleWallDatumProvider(docH),
                NextValueProvider = new ChainValueProvider<ElementPair, IHostDatumInfo>()
                {
                    Predicate = ArcWallInsertionDataProvider.IsArcWall,
                    ValueProvider = new Providers.ArcWallDatumProvider(docH),
                    NextValueProvider = new ChainValueProvider<ElementPair, IHostDatumInfo>()
                    {
                        Predicate = SimpleFloorCeilingRoofInsertionDataProvider.IsSimpleFloorCeilingRoof,
                        ValueProvider = new Providers.SimpleFloorCeilingRoofDatumProvider(docH),
                        NextValueProvider = new ChainValueProvider<ElementPair, IHostDatumInfo>()
                        {
                            Predicate = StructuralFramingInsertionDataProvider.IsStructuralFraming,
                            ValueProvider = new Providers.StructuralFramingDatumProvider(docH),
                            NextValueProvider = new Providers.EmptyDatumProvider(),
                        }
                    }
                }
            };
        }
    }
}
