/*
 * Replaces a group of openings with one rectangular opening. It first gets a family symbol and the
 * full insertion data, all before any change to the model. Inside a sub-transaction it deletes the
 * old openings, regenerates, places the new instance, and then fills a new ElementPair with its
 * dimensions, direction vectors, a cutting line and the merged sub-pairs. It then copies
 * parameters and sets the depth. The sub-transaction is committed with a first argument of false
 * on success and true when placement returns null or an exception is caught; in those cases the
 * result is null.
 */
using BraveNo.Common.ValueCopier;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.StorageClasses;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Join
{
    public class OpeningsJoiner : IValueProvider<List<ElementPair>, ElementPair>
    {
        private CutDocumentManager _docH;

        IValueProvider<Document, FamilySymbol> _newOpeningSymbolProvider;

        private IValueProvider<JoinOpeningInsertionData, BoundaryPoints> _joinedOpeningBoundaryProvider;
        private IValueProvider<List<ElementPair>, JoinOpeningInsertionData> _insertionInfoProvider;
        private IValueProvider<JoinOpeningInsertionData, FamilyInstance> _openingPlacer;
        private IValueCopier<List<ElementPair>, ElementPair> _parametersCopier;

        public OpeningsJoiner(
            CutDocumentManager docH,
            IValueProvider<Document, FamilySymbol> newOpeningSymbolProvider,
            IValueProvider<List<ElementPair>, JoinOpeningInsertionData> insertionInfoProvider,
            IValueProvider<JoinOpeningInsertionData, FamilyInstance> openingPlacer,
            IValueCopier<List<ElementPair>, ElementPair> parametersCopier)
        {
            _docH = docH;
            _newOpeningSymbolProvider = newOpeningSymbolProvider;
            _insertionInfoProvider = insertionInfoProvider;
            _openingPlacer = openingPlacer;
            _parametersCopier = parametersCopier;
        }

        public ElementPair Provide(List<ElementPair> openings)
        {
            return JoinOpenings(openings);
        }

        private ElementPair JoinOpenings(List<ElementPair> openingPairs)
        {
            ElementPair newOpening = null;
            try
            {
                // get insert opening family symbol 
                FamilySymbol openingType = _newOpeningSymbolProvider.Provide(_docH.Doc);
                if (openingType != null)
                {
                    // Computed before the transaction, while the original openings still exist in
                    // the document. Their geometry feeds the boundary and plane stages.
                    var insertionData = _insertionInfoProvider?.Provide(openingPairs);
                    if (insertionData != null)
                    {
                        // The placer receives the symbol through the insertion data rather than as
                        // a separate argument.
                        insertionData.FS = openingType;

                        // start transaction
                        _docH.StartSubTransaction(null);
                        // delete old openings
                        DocumentUtils.DeleteElements(openingPairs.Select(x => x.oElement).ToList(), _docH.Doc);
                        // regenerate
                        _docH.RegenerateDocument();

                        // Called after the old openings are deleted and the document regenerated.
                        var newOpeningInst = _openingPlacer?.Provide(insertionData);
                        if (newOpeningInst != null)
                        {
                            // The host element comes from the insertion data and may be null; the
                            // category check below tests for that.
                            newOpening = new ElementPair(newOpeningInst, insertionData.Host.E);
                            newOpening.PairStateType = ElementChangeType.None;
                            newOpening.oElement = newOpeningInst;
                            newOpening.GUID = newOpeningInst.UniqueId;
                            newOpening.FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(newOpeningInst, true);
                            newOpening.Id = newOpeningInst.Id.IntegerValue;
                            // The width follows the boundary's left-to-right vector, and the
                            // height follows its bottom-to-top vector.
                            newOpening.WidthVector = new XYZPoint(insertionData.Boundary.LeftToRightV);
                            newOpening.HeightVector = new XYZPoint(insertionData.Boundary.BottomToTop);
                            newOpening.Dimentions = new DimensionsInfo();
                            // Dim1 holds the height and Dim2 the width.
                            newOpening.Dimentions.Dim1 = insertionData.Boundary.H;
                            newOpening.Dimentions.Dim2 = insertionData.Boundary.W;
                            newOpening.InsertedDimentions = newOpening.Dimentions;
                            // The calculated point is where the insertion data asked for the
                            // opening. The inserted point is the placed instance's actual
                            // location, so the two can differ.
                            newOpening.CalculatedInsertPoint = new XYZPoint(insertionData.Point);
                            newOpening.InsertedPoint = new XYZPoint(LocationUtils.GetLocationPointPoint(newOpeningInst));
                            // The default cutting line starts at the location point and runs one
                            // unit along the cross product of the facing and hand orientations.
                            var newP1 = LocationUtils.GetLocationPointPoint(newOpeningInst);
                            var newP2 = newP1 + VectorUtils.GetCrossProduct(newOpeningInst.FacingOrientation,
                                newOpeningInst.HandOrientation).Normalize() * 1;
                            // When the host's category is in HostCategories and is not duct
                            // curves, the line is made vertical, along Z, instead.
                            if (insertionData.Host.E != null && insertionData.Host.E.Category != null
                            && _docH.HostCategories.Any(c => c == insertionData.Host.E.Category.Id.IntegerValue)
                            && insertionData.Host.E.Category.Id.IntegerValue != (int)BuiltInCategory.OST_DuctCurves)
                            {
                                newP2 = newP1 + XYZ.BasisZ * 1;
                            }

                            // Extends the line by passing 20 for each end, so that it reaches
                            // through the host.
                            LineUtils.LengthenLine(ref newP1, ref newP2, 20, 20);
                            newOpening.CuttingElement.LocationLine = new LinePoints(newP1, newP2);
                            newOpening.ElementForm = OpeningShape.Rectangle;
                            // combine sub pairs
                            openingPairs.ForEach(x => x.ResetOpening());
                            newOpening.SubElementPairs = new List<ElementPair>();
                            // Flattens the sub-pairs one level. An original with no sub-pairs is
                            // added itself, and an original that is already a join adds its own
                            // sub-pairs. For example, A (no sub-pairs) and B (sub-pairs B1, B2)
                            // give [A, B1, B2].
                            foreach (var op in openingPairs)
                            {
                                if (CollectionUtils.IsNullOrEmptyIList(op.SubElementPairs))
                                {
                                    newOpening.SubElementPairs.Add(op);
                                }
                                else
                                {
                                    op.SubElementPairs.ForEach(x => newOpening.SubElementPairs.Add(x));
                                }
                            }

                            // Runs after the sub-pairs are merged, so the copier sees the final
                            // structure of the new pair.
                            _parametersCopier?.Copy(openingPairs, newOpening);
                            //set length depth
                            if (!DoubleUtilities.IsDoublesEqual(0, insertionData.Boundary.Depth))
                            {
                                ParameterUtils.SetParameterValue(
                                   ParameterUtils.GetMultiLanguageParameter(newOpening.oElement, GlobalParametersOpenings.ParameterName_Depth),
                                   insertionData.Boundary.Depth);
                            }
                            
                            // Success path, with a first argument of false.
                            _docH.CommitSubTransaction(false, false);
                        }
                        else
                        {
                            // Placement returned null, so the old openings were deleted but
                            // nothing replaced them. The first argument is true, and newOpening
                            // stays null.
                            _docH.CommitSubTransaction(true, false);
                        }
                    }
                }
            }
            catch
            {
                // Reached for an exception at any step, including ones thrown before the
                // sub-transaction was started.
                _docH.CommitSubTransaction(true, false);
                newOpening = null;
            }

            return newOpening;
        }

    }
}
