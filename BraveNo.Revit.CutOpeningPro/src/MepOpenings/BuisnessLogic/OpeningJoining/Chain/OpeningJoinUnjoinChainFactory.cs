using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Join;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Unjoin;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Repository.Data.Factory.Interfaces;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Grouping;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.PreJoinOutlineSearch;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    /// <summary>
    /// Factory to construct a default chain of operating for joined/unjoined openings.
    /// 
    /// Consists of sub chain with:
    /// - predicate (refers to all items are joined).
    /// - processor, that contains unjoiner logic, as to be joined, it requires to be unjoined first
    /// - nextProcessor
    ///     - predicate (refers to are there any Pairs to be joined)
    ///     - processor, including all to do to join items.
    /// 
    /// If none is true, then subchain not executed.
    /// </summary>
    public class OpeningJoinUnjoinChainFactory : IFactory<IOpeningProcessorChain, CutDocumentManager>
    {
        IValueProvider<ElementPair, ElementPair> _elementPairRecalculationProvider;
        IValueProvider<ElementPair, OpeningCreationResult> _openingInserter;

        public OpeningJoinUnjoinChainFactory(IValueProvider<ElementPair, ElementPair> elementPairRecalculationProvider, IValueProvider<ElementPair, OpeningCreationResult> openingInserter)
        {
            _elementPairRecalculationProvider = elementPairRecalculationProvider;
            _openingInserter = openingInserter;
        }

        public IOpeningProcessorChain Construct(CutDocumentManager docH)
        {
            // The last argument is true here and false in OpeningUnjoinChainFactory; it is the
            // only difference between the unjoin steps of the two chains.
            var pairsUnjoiner = new OpeningsUnjoiner(docH, _elementPairRecalculationProvider, _openingInserter, true);

            // The first link runs only when every pair is joined, and then the join link is never
            // reached, because a link whose predicate holds does not pass on to Next. An empty
            // list also satisfies All, so it goes to the unjoiner.
            return new OpeningProcessorChain(
                    pairs => pairs.All(p => p.IsJoined),
                    new OpeningProcessorUnjoiner(docH, pairsUnjoiner))
            {
                Next = new OpeningProcessorChain(
                    pairs => pairs.Any(),
                    new OpeningJoinProcessor(docH, new OpeningGroupingByHostProvider(),
                        new PreJoinOutlineProvider(new InsertionData.OpeningBoundaryPointsProvider(docH, new InsertionData.OpeningWhProvider(docH))),
                        new OpeningsJoinerFactory(docH).Construct()))
            };
        }
    }
}
