/*
 * Builds an OpeningsJoiner from concrete parts that share one CutDocumentManager. The
 * insertion-data chain comes from InsertionInfoProviderFactory.
 */
using BraveNo.Common.ValueCopier;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.OpeningPlace;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.Providers;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Join
{
    public class OpeningsJoinerFactory : IFactory<IValueProvider<List<ElementPair>, ElementPair>>
    {
        private CutDocumentManager _docH;

        public OpeningsJoinerFactory(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public IValueProvider<List<ElementPair>, ElementPair> Construct()
        {
            var newOpeningSymbolProvider = new OpeningSymbolProvider();
            // A full provider chain is built on each Construct call.
            var insertionDataProvider = new InsertionInfoProviderFactory(_docH).Construct();
            IValueCopier<List<ElementPair>, ElementPair> parametersCopier = new OpeningsParametersCopier(_docH);
            var openingPlacer = new JoinedOpeningPlacer(_docH);
            // The argument order must match the constructor: symbol provider, insertion data,
            // placer, parameter copier.
            return new OpeningsJoiner(_docH, newOpeningSymbolProvider, insertionDataProvider, openingPlacer, parametersCopier);
        }
    }
}
