/*
 * Builds the provider that creates openings as nested chain links. Each link pairs a predicate, a
 * creation provider and the next link. The predicates test the element pair with the same static
 * checks the insertion-data chain uses, so the creation branch matches the host kind chosen there.
 * The order is straight wall, arc wall, simple floor/ceiling/roof, structural framing, and finally
 * an empty provider that returns null.
 */
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation
{
    public class OpeningCreatorProviderFactory : IFactory<IValueProvider<OpeningCreationData, OpeningCreationResult>, CutDocumentManager>
    {
        public IValueProvider<OpeningCreationData, OpeningCreationResult> Construct(CutDocumentManager docH)
        {
            // Each Construct call builds a new chain whose providers are all bound to the docH
            // passed in.
            var result = new ChainValueProvider<OpeningCreationData, OpeningCreationResult>()
            {
                Predicate = IsSimpleWall,
                ValueProvider = new OpeningInSimpleWallProvider(docH),
                NextValueProvider = new ChainValueProvider<OpeningCreationData, OpeningCreationResult>()
                {
                    Predicate = IsArcWall,
                    ValueProvider = new OpeningInArcWallProvider(docH),
                    NextValueProvider = new ChainValueProvider<OpeningCreationData, OpeningCreationResult>()
                    {
                        Predicate = IsSimpleFloorCeilingRoof,
                        ValueProvider = new OpeningInSimpleFloorCeilingRoofProvider(docH),
                        NextValueProvider = new ChainValueProvider<OpeningCreationData, OpeningCreationResult>()
                        {
                            Predicate = IsStructuralFraming,
                            ValueProvider = new OpeningInStructuralFramingDataProvider(docH),
                            NextValueProvider = new EmptyOpeningCreationProvider()
                        }
                    }
                }
            };

            return result;
        }

        /// <summary>
        /// The predicates read arg.Pair directly, so the creation data passed to the chain must not
        /// be null.
        /// </summary>
        public static bool IsStructuralFraming(OpeningCreationData arg)
        {
            return StructuralFramingInsertionDataProvider.IsStructuralFraming(arg.Pair);
        }

        public static bool IsSimpleFloorCeilingRoof(OpeningCreationData arg)
        {
            return SimpleFloorCeilingRoofInsertionDataProvider.IsSimpleFloorCeilingRoof(arg.Pair);
        }

        public static bool IsArcWall(OpeningCreationData arg)
        {
            return ArcWallInsertionDataProvider.IsArcWall(arg.Pair);
        }

        /// <summary>
        /// A pair reaches the arc-wall and later links only if it fails this straight-wall test
        /// first.
        /// </summary>
        public static bool IsSimpleWall(OpeningCreationData arg)
        {
            return SimpleWallInsertionDataProvider.IsSimpleWall(arg.Pair);
        }
    }
}
