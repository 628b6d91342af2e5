/*
 * Replaces a group of openings with one rectangular opening. Instead of the full insertion-data
 * chain, it uses an initial-info provider plus a separate joined-boundary provider. Both run
 * before the sub-transaction, and then the old openings are deleted, the document is regenerated
 * and the new instance is placed. The boundary and the insertion point are written into the
 * insertion data only after regeneration. Unlike OpeningsJoiner, it sets no depth parameter. The
 * sub-transaction is committed with false on success and with true when placement returns null or
 * an exception is caught.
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
    public class OpeningsJoinerv1 : IValueProvider<List<ElementPair>, ElementPair>
    {
        private CutDocumentManager _docH;
        IValueProvider<Document, FamilySymbol> _newOpeningSymbolProvider;
        private IValueProvider<JoinOpeningInsertionData, BoundaryPoints> _joinedOpeningBoundaryProvider;
        private IValueProvider<List<ElementPair>, JoinOpeningInsertionData> _initialJoinInfoProvider;
        private IValueProvider<JoinOpeningInsertionData, FamilyInstance> _openingPlacer;
        private IValueCopier<List<ElementPair>, ElementPair> _parametersCopier;

        public OpeningsJoinerv1(
            CutDocumentManager docH,
            IValueProvider<Document, FamilySymbol> newOpeningSymbolProvider,
            IValueProvider<JoinOpeningInsertionData, BoundaryPoints> joinedOpeningBoundaryProvider,
            IValueProvider<List<ElementPair>, JoinOpeningInsertionData> initialJoinInfoProvider,
            IValueProvider<JoinOpeningInsertionData, FamilyInstance> openingPlacer,
            IValueCopier<List<ElementPair>, ElementPair> parametersCopier)
        {
            _docH = docH;
            _newOpeningSymbolProvider = newOpeningSymbolProvider;
            _joinedOpeningBoundaryProvider = joinedOpeningBoundaryProvider;
            _initialJoinInfoProvider = initialJoinInfoProvider;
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
                    // The initial info comes from the pairs before anything is deleted.
                    var insertionData = _initialJoinInfoProvider?.Provide(openingPairs);
                    if (insertionData != null)
                    {
                        insertionData.FS = openingType;
                        // The boundary is computed before the sub-transaction. A null boundary
                        // returns null without starting a transaction.
                        var newBoundary = _joinedOpeningBoundaryProvider.Provide(insertionData);
                        if (newBoundary != null)
                        {
                            // start transaction
                            _docH.StartSubTransaction(null);
                            // delete old openings
                            DocumentUtils.DeleteElements(openingPairs.Select(x => x.oElement).ToList(), _docH.Doc);
                            // regenerate
                            _docH.RegenerateDocument();
                            // The boundary and point are filled in here, after deletion, because
                            // the initial provider leaves them for this step.
                            insertionData.Boundary = newBoundary;
                            // The insertion point is set to the boundary's C.
                            insertionData.Point = newBoundary.C;
                            // The placer receives the symbol, boundary and point that were set
                            // above.
                            var newOpeningInst = _openingPlacer?.Provide(insertionData);
                            if (newOpeningInst != null)
                            {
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
                                // The calculated point equals the boundary's C set above. The
                                // inserted point is where the placed instance actually sits.
                                newOpening.CalculatedInsertPoint = new XYZPoint(insertionData.Point);
                                newOpening.InsertedPoint = new XYZPoint(LocationUtils.GetLocationPointPoint(newOpeningInst));
                                // The cutting line runs one unit from the location point along the
                                // cross product of the facing and hand orientations.
                                var newP1 = LocationUtils.GetLocationPointPoint(newOpeningInst);
                                var newP2 = newP1 + VectorUtils.GetCrossProduct(newOpeningInst.FacingOrientation,
                                    newOpeningInst.HandOrientation).Normalize() * 1;
                                // For a host in HostCategories that is not duct curves, the
                                // cutting line runs along Z instead.
                                if (insertionData.Host.E != null && insertionData.Host.E.Category != null
                                && _docH.HostCategories.Any(c => c == insertionData.Host.E.Category.Id.IntegerValue)
                                && insertionData.Host.E.Category.Id.IntegerValue != (int)BuiltInCategory.OST_DuctCurves)
                                {
                                    newP2 = newP1 + XYZ.BasisZ * 1;
                                }

                                // Both ends are extended by passing 20, so the line crosses the
                                // host.
                                LineUtils.LengthenLine(ref newP1, ref newP2, 20, 20);
                                newOpening.CuttingElement.LocationLine = new LinePoints(newP1, newP2);
                                newOpening.ElementForm = OpeningShape.Rectangle;
                                // combine sub pairs
                                openingPairs.ForEach(x => x.ResetOpening());
                                newOpening.SubElementPairs = new List<ElementPair>();
                                // Flattens one level, as in OpeningsJoiner. A pair without
                                // sub-pairs is added itself, and a joined pair adds its children.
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

                                // Parameters are copied after merging, inside the sub-transaction.
                                _parametersCopier?.Copy(openingPairs, newOpening);
                                _docH.CommitSubTransaction(false, false);
                            }
                            else
                            {
                                // Placement failed after the originals were deleted. The first
                                // argument is true, and the result stays null.
                                _docH.CommitSubTransaction(true, false);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Reached for an exception at any step, including ones thrown before the
                // sub-transaction was started.
                _docH.CommitSubTransaction(true, false);
            }

            return newOpening;
        }

    }
}
