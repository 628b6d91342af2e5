/*
 * Assembles the opening join processor chain that groups openings by host and by join offset
 * before joining them. One CutDocumentManager is shared by the processor, the boundary points
 * provider, its width-height provider and the joiner factory, so every stage works against the
 * same document.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Grouping;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.ConnectedBoundaryProviders;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.PreJoinOutlineSearch;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Join;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain
{
    public class OpeningAutoJoinChainFactoryByOffset : IFactory<IOpeningProcessorChain, CutDocumentManager>
    {
        public IOpeningProcessorChain Construct(CutDocumentManager docH)
        {
            // The chain receives the condition pairs => pairs.Any(), so an empty pair sequence
            // fails it. The only difference from OpeningJoinChainFactory is
            // OpeningGroupingByHostAndOffsetProvider in the grouping slot.
            return new OpeningProcessorChain(pairs => pairs.Any(), new OpeningJoinProcessor(docH, new OpeningGroupingByHostAndOffsetProvider(),
                                                                                    new PreJoinOutlineProvider(new OpeningBoundaryPointsProvider(
                                                                                    docH, new OpeningWhProvider(docH)
                                                                                    ))
                                                                                    , new OpeningsJoinerFactory(docH).Construct()));
        }
    }
}
