/*
 * Builds the lookup that turns an ElementPair into host datum information. Four ChainValueProvider
 * links are nested, each pairing a predicate with a datum provider and a next link. The tests run
 * in this order: simple wall, arc wall, simple floor/ceiling/roof, then structural framing. An
 * EmptyDatumProvider closes the chain, and the whole chain is wrapped in a CachedDatumProvider.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Providers;
using BraveNo.Common.ChainedRules.Implementations;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation
{
    public class HostDatumCachedChainFactory : IFactory<IValueProvider<ElementPair, IHostDatumInfo>, CutDocumentManager>
    {
        /// <summary>
        /// Every link gets the same CutDocumentManager, so all datum providers resolve elements
        /// against one document set. Reordering the nested links changes which predicate is tried
        /// first for a pair.
        /// </summary>
        public IValueProvider<ElementPair, IHostDatumInfo> Construct(CutDocumentManager docH)
        {
            return new CachedDatumProvider(
              new ChainValueProvider<ElementPair, IHostDatumInfo>()
              {
                  Predicate = SimpleWallInsertionDataProvider.IsSimpleWall,
                  ValueProvider = new SimpleWallDatumProvider(docH),
                  NextValueProvider = new ChainValueProvider<ElementPair, IHostDatumInfo>()
                  {
                      Predicate = ArcWallInsertionDataProvider.IsArcWall,
                      ValueProvider = new ArcWallDatumProvider(docH),
                      NextValueProvider = new ChainValueProvider<ElementPair, IHostDatumInfo>()
                      {
                          Predicate = SimpleFloorCeilingRoofInsertionDataProvider.IsSimpleFloorCeilingRoof,
                          ValueProvider = new SimpleFloorCeilingRoofDatumProvider(docH),
                          NextValueProvider = new ChainValueProvider<ElementPair, IHostDatumInfo>()
                          {
                              Predicate = StructuralFramingInsertionDataProvider.IsStructuralFraming,
                              ValueProvider = new StructuralFramingDatumProvider(docH),
                              NextValueProvider = new EmptyDatumProvider()
                          }
                      }
                  }
              }
            );
        }
    }
}
