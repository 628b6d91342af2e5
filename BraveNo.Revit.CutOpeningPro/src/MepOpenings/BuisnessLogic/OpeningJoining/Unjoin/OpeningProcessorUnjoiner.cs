/*
 * Runs the unjoin factory over the selected pairs and sorts what comes back. Pairs marked Delete
 * are taken out of allPairs by GUID and dropped from the result, so the caller receives only pairs
 * to add.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Repository.Data.Factory.Interfaces;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Unjoin
{
    public class OpeningProcessorUnjoiner : IOpeningProcessor
    {
        private CutDocumentManager _docH;
        private IFactory<List<ElementPair>, List<ElementPair>> _openingsUnjoiner;

        public OpeningProcessorUnjoiner(CutDocumentManager docH, IFactory<List<ElementPair>, List<ElementPair>> openingsUnjoiner)
        {
            _docH = docH;
            _openingsUnjoiner = openingsUnjoiner;
        }

        public List<ElementPair> ProcessPairs(List<ElementPair> pairs, List<ElementPair> allPairs)
        {
            // With no factory set, null is returned unchanged and allPairs is not touched.
            var unjoinedPairsForAdd = _openingsUnjoiner?.Construct(pairs);
            if (!CollectionUtils.IsNullOrEmptyIList(unjoinedPairsForAdd))
            {
                // These include the joined pairs that OpeningsUnjoiner marks Delete after their
                // sub-openings were reinserted.
                var unjoinedPairsForDelete = unjoinedPairsForAdd.FindAll(x => x.PairStateType == Enums.ElementChangeType.Delete);
                allPairs?.RemoveAll(x => unjoinedPairsForDelete.Any(p => p.GUID == x.GUID));
                // Delete-state pairs are stripped only after allPairs has been cleaned, because
                // the filter above needs them.
                unjoinedPairsForAdd.RemoveAll(x => x.PairStateType == Enums.ElementChangeType.Delete);
            }
            return unjoinedPairsForAdd;
        }
    }
}
