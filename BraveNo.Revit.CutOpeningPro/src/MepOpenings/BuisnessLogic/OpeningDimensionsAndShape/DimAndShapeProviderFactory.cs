/*
 * Builds a linked chain of dimension-and-shape providers for opening creation, all sharing the
 * same CutDocumentManager. Each link pairs a host test from OpeningCreatorProviderFactory with a
 * provider and a next link. Simple walls, simple floors, ceilings and roofs, and structural
 * framing use DimAndShapeGeneralProvider, while arc walls use
 * DimAndShapeInArcWallByPlanesProvider. A DimAndShapeNullProvider ends the chain.
 */
using System;
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape
{
    internal class DimAndShapeProviderFactory : IFactory<IValueProvider<OpeningCreationData, DimensionsAndShape>, CutDocumentManager>
    {
        public IValueProvider<OpeningCreationData, DimensionsAndShape> Construct(CutDocumentManager docH)
        {
            // The tests are listed in this order: simple wall, arc wall, simple
            // floor/ceiling/roof, then structural framing. Reordering the links changes which test
            // is reached first for a given item.
            return new ChainValueProvider<OpeningCreationData, DimensionsAndShape>
                {
                    Predicate = OpeningCreatorProviderFactory.IsSimpleWall,
                    ValueProvider = new DimAndShapeGeneralProvider(docH),
                    NextValueProvider = new ChainValueProvider<OpeningCreationData, DimensionsAndShape>
                    {
                        Predicate = OpeningCreatorProviderFactory.IsArcWall,
                        ValueProvider = new DimAndShapeInArcWallByPlanesProvider(docH),
                        NextValueProvider = new ChainValueProvider<OpeningCreationData, DimensionsAndShape>
                        {
                            Predicate = OpeningCreatorProviderFactory.IsSimpleFloorCeilingRoof,
                            ValueProvider = new DimAndShapeGeneralProvider(docH),
                            NextValueProvider = new ChainValueProvider<OpeningCreationData, DimensionsAndShape>
                            {
                                Predicate = OpeningCreatorProviderFactory.IsStructuralFraming,
                                ValueProvider = new DimAndShapeGeneralProvider(docH),
                                NextValueProvider = new DimAndShapeNullProvider()
                            }
                        }

                    },
                };

        }
    }
}
