/*
 * Wires up the default opening inserter for a document. An intersection-result provider built for
 * the document feeds the insertion-data provider factory. That factory's output and the
 * opening-creator provider factory's output are passed, with the document, to OpeningInserter.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion
{
    public class OpeningInserterFactory : IFactory<IValueProvider<ElementPair, OpeningCreationResult>, CutDocumentManager>
    {
        public IValueProvider<ElementPair, OpeningCreationResult> Construct(CutDocumentManager docH)
        {
            // This provider reaches the inserter only through the insertion-data provider factory
            // below.
            IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> intersectionProvider = new IntersectionResultProvider(docH);

            return new OpeningInserter(docH, new OpeningInsertionDataProviderFactory(false, intersectionProvider).Construct(docH), new OpeningCreatorProviderFactory().Construct(docH));
        }
    }
}
