/*
 * Unjoins joined openings by deleting each merged instance and inserting a separate opening for
 * every sub-pair through the opening inserter. Each joined pair is handled in its own
 * sub-transaction, and new openings are kept only if all of its sub-pairs insert. The result mixes
 * new pairs, sub-pairs already in Delete state, and the joined pairs themselves marked Delete,
 * which OpeningProcessorUnjoiner uses to remove them from the pair list. When elevation
 * recalculation is on, the document is regenerated once at the end and each live new pair gets its
 * elevation, creation date, user name and shape values assigned.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Repository.Data.Factory.Interfaces;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.ElementUtils;
using BraveNo.Revit.UnitUtilities;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Unjoin
{
    public class OpeningsUnjoiner : IFactory<List<ElementPair>, List<ElementPair>>
    {
        private CutDocumentManager _docH;
        /// <summary>
        /// Recomputes a sub-pair from its current cutting element before reinsertion.
        /// </summary>
        private IValueProvider<ElementPair, ElementPair> _elementPairRecalculationProvider;
        private IValueProvider<ElementPair, OpeningCreationResult> _openingInserter;
        /// <summary>
        /// When true, elevation and info parameters are reassigned on the new openings after
        /// everything is inserted.
        /// </summary>
        private bool _recalculateElevation;

        public OpeningsUnjoiner(CutDocumentManager docH,
                               IValueProvider<ElementPair, ElementPair> elementPairRecalculationProvider,
                               IValueProvider<ElementPair, OpeningCreationResult> openingInserter,
                               bool recalculateElevation)
        {
            _docH = docH;
            _elementPairRecalculationProvider = elementPairRecalculationProvider;
            _openingInserter = openingInserter;
            _recalculateElevation = recalculateElevation;
        }

        public List<ElementPair> Construct(List<ElementPair> selectedOpeningPairs)
        {
            List<ElementPair> newPairs = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmptyIList(selectedOpeningPairs))
            {
                foreach (var pair in selectedOpeningPairs)
                {
                    // The joined opening is deleted and the document regenerated before
                    // reinsertion, so the new openings are not placed against the old merged cut.
                    // If any sub-opening cannot be inserted, the sub-transaction is rolled back and
                    // the joined opening stays, so no cut is lost.
                    var subTransaction = new Autodesk.Revit.DB.SubTransaction(_docH.Doc);
                    subTransaction.Start();
                    // Marks where this joined pair's output starts in newPairs, so a rollback can
                    // discard exactly the entries added for it.
                    int firstNewPair = newPairs.Count;
                    bool inserted = true;
                    ElementUtils.DocumentUtils.DeleteElement(pair.oElement);
                    _docH.RegenerateDocument();

                    foreach (var item in pair.SubElementPairs)
                    {
                        // Sub-pairs already in Delete state are passed through without insertion,
                        // so the caller removes them from its list.
                        if (item.PairStateType == Enums.ElementChangeType.Delete)
                            newPairs.Add(item);
                        else
                        {
                            ElementPair elementPair = item;
                            // Recalculation needs a cutting element; without one, the stored
                            // sub-pair is inserted as it is.
                            if (item.CuttingElement.oElement != null)
                                elementPair = CalculateNewerPair(item);

                            // Keeps the stored family and type when the recalculated pair has lost
                            // it.
                            if (!string.IsNullOrWhiteSpace(item.FamilyAndType) && string.IsNullOrWhiteSpace(elementPair.FamilyAndType))
                                elementPair.FamilyAndType = item.FamilyAndType;

                            OpeningCreationResult result = _openingInserter?.Provide(elementPair);
                            if (result != null && result.IsValid())
                            {
                                if (result.DimAndShape != null)
                                {
                                    if (elementPair.InsertedDimentions == null)
                                        elementPair.InsertedDimentions = new DimensionsInfo();
                                    // For round openings, Dim1 and DimOD take the larger of H and
                                    // W and Dim2 the smaller; for example, H 0.5 and W 0.6 give
                                    // Dim1 0.6, Dim2 0.5 and DimOD 0.6.
                                    if (result.DimAndShape.Shape == Enums.OpeningShape.Round)
                                    {
                                        List<double> dims = new List<double>() { result.DimAndShape.H, result.DimAndShape.W };
                                        elementPair.InsertedDimentions.Dim1 = dims.Max(x => x);
                                        elementPair.InsertedDimentions.Dim2 = dims.Min(x => x);
                                        elementPair.InsertedDimentions.DimOD = dims.Max(x => x);
                                    }
                                    else
                                    {
                                        // Rectangular and other shapes keep H as Dim1 and W as
                                        // Dim2 without reordering.
                                        elementPair.InsertedDimentions.Dim1 = result.DimAndShape.H;
                                        elementPair.InsertedDimentions.Dim2 = result.DimAndShape.W;
                                    }
                                    elementPair.Depth = result.DimAndShape.Depth;
                                }

                                elementPair.oElement = result.Instance;
                                elementPair.AssignOpeningInfoAfterInsertion(_docH);

                                newPairs.Add(elementPair);
                            }
                            else
                                inserted = false;
                        }
                    }
                    if (!inserted)
                    {
                        subTransaction.RollBack();
                        // For example, with firstNewPair 3 and two entries added for this pair,
                        // the count is 5 and RemoveRange(3, 2) leaves the list as it was before
                        // the pair.
                        newPairs.RemoveRange(firstNewPair, newPairs.Count - firstNewPair);
                        continue;
                    }
                    subTransaction.Commit();
                    // The joined pair is emptied and marked Delete so the caller drops it from its
                    // pair list, and only after its sub-openings were committed.
                    pair.oElement = null;
                    pair.SubElementPairs = null;
                    pair.PairStateType = Enums.ElementChangeType.Delete;
                    newPairs.Add(pair);
                }
            }

            if (_recalculateElevation && !CollectionUtils.IsNullOrEmptyIList(newPairs))
            {
                // A single regeneration with view refresh before the loop lets elevation be read
                // from the inserted openings.
                _docH.RegenerateWithRefreshActiveView();

                foreach(var item in newPairs)
                {
                    try
                    {
                        // Delete-state pairs and pairs whose instance has an invalid id are
                        // skipped.
                        if(item != null && item.PairStateType != Enums.ElementChangeType.Delete && item.oElement.Id != Autodesk.Revit.DB.ElementId.InvalidElementId)
                        {
                            string message = string.Empty;
                            // The message from the elevation calculation is not used here.
                            item.CalculateElevation(_docH.UiApp, out message);
                            item.AssignDateCreated(_docH.UiApp);
                            item.AssignUserName(_docH.UiApp);
                            item.AssignShapeValue(_docH.UiApp);
                        }
                    }
                    catch
                    {

                    }
                }
            }
            return newPairs;
        }

        /// <summary>
        /// Returns the recalculated pair, or the original sub-pair when the provider throws.
        /// </summary>
        private ElementPair CalculateNewerPair(ElementPair item)
        {
            try
            {
                return _elementPairRecalculationProvider.Provide(item);
            }
            catch
            {
            }
            return item;
        }
    }
}
