/*
 * Assembles the opening join processor chain that groups openings only by their host element
 * before joining them. The same CutDocumentManager is handed to the processor, the boundary points
 * provider, its width-height provider and the joiner factory, so all stages share one document.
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
    public class OpeningJoinChainFactory : IFactory<IOpeningProcessorChain, CutDocumentManager>
    {

        public IOpeningProcessorChain Construct(CutDocumentManager docH)
        {        
                // Wiring matches OpeningAutoJoinChainFactoryByOffset except for the grouping
                // provider. OpeningGroupingByHostProvider returns null rather than an empty list
                // when no host has two openings, so the processor receives null in that case.
                return new OpeningProcessorChain(pairs => pairs.Any(), new OpeningJoinProcessor(docH, new OpeningGroupingByHostProvider(),
                                                                    new PreJoinOutlineProvider(   new OpeningBoundaryPointsProvider( 
                                                                                                  docH, new OpeningWhProvider(docH)
                                                                                                  ))
                                                                    , new OpeningsJoinerFactory(docH).Construct())); 
            
        }
    }
}
