using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Join;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Unjoin;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Repository.Data.Factory.Interfaces;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    /// <summary>
    /// Factory to construct a chain of operating for joined openings.
    /// 
    /// Consists of sub chain with:
    /// - predicate (refers to all items are joined).
    /// - processor, that contains unjoiner logic.
    /// 
    /// If none is true, then subchain not executed.
    /// </summary>
    public class OpeningUnjoinChainFactory : IFactory<IOpeningProcessorChain, CutDocumentManager>
    {
        IValueProvider<ElementPair, ElementPair> _elementPairRecalculationProvider;
        IValueProvider<ElementPair, OpeningCreationResult> _openingInserter;

        public OpeningUnjoinChainFactory(IValueProvider<ElementPair, ElementPair> elementPairRecalculationProvider, IValueProvider<ElementPair, OpeningCreationResult> openingInserter)
        {
            _elementPairRecalculationProvider = elementPairRecalculationProvider;
            _openingInserter = openingInserter;
        }

        public IOpeningProcessorChain Construct(CutDocumentManager docH)
        {
            // Passes false where the join and unjoin chain passes true; otherwise the unjoin step
            // is built the same way.
            var pairsUnjoiner = new OpeningsUnjoiner(docH, _elementPairRecalculationProvider, _openingInserter, false);

            // There is no Next, so it keeps the default empty chain: any list that is not all
            // joined gives an empty result.
            return new OpeningProcessorChain(
                    pairs => pairs.All(p => p.IsJoined),
                    new OpeningProcessorUnjoiner(docH, pairsUnjoiner));
        }
    }
}
