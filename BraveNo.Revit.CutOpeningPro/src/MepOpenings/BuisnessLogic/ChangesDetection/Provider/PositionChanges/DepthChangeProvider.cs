/*
 * Reports a ChangeDepth change when the depth stored on an existing opening no longer matches a
 * freshly computed depth. A joined opening is checked against the boundary depth that the
 * joined-opening insertion data provider recomputes inside its own transaction. A single opening
 * is checked against the depth from the dimension and shape provider, which is fed insertion data
 * from the injected provider. Every failure is swallowed, so a broken pair reads as unchanged.
 */
using Ac.Mui;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges
{
    /// <summary>
    /// Provide change depth of opening.
    /// </summary>
    public class DepthChangeProvider
        : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        #region Fields

        private CutDocumentManager _docH;

        private IValueProvider<ElementPair, ElementPair> _elementPairRecalculationProvider;

        /// <summary>
        /// Injected by the caller and used only on the single-opening path, to locate the opening
        /// before its dimensions are recomputed.
        /// </summary>
        private IValueProvider<ElementPair, IOpeningInsertionData> _insertionDataProvider;

        private IValueProvider<OpeningCreationData, DimensionsAndShape> _dimAndShapeProvider;

        private IValueProvider<ElementPair, JoinOpeningInsertionData> _joinedOpeningUpdatedInsertionDataProvider;

        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Builds the dimension and shape provider and the joined-opening provider itself from the
        /// shared document manager; only the insertion data provider comes from outside.
        /// </summary>
        public DepthChangeProvider(
            CutDocumentManager docH,
            IValueProvider<ElementPair, IOpeningInsertionData> insertionDataProvider)
        {
            _docH = docH;
            _elementPairRecalculationProvider = new RecalculatedPairProvider(docH, new PairInfoFillerProvider(docH));
            _insertionDataProvider = insertionDataProvider;
            _dimAndShapeProvider = new DimAndShapeProviderFactory().Construct(docH);
            _joinedOpeningUpdatedInsertionDataProvider = new JoinedOpeningUpdatedInsertionDataProvider(_docH);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns either an empty list or a list holding only ChangeDepth; any exception leaves it
        /// empty.
        /// </summary>
        public List<ElementChangeType> Provide(ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                var depthChanged = CheckOpeningDepth(item);
                if (depthChanged != ElementChangeType.None)
                {
                    result.Add(depthChanged);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        ///     Depth of the individual openings in the joined openings is the same for all openings.
        /// </summary>
        private ElementChangeType CheckOpeningDepth(
            ElementPair item)
        {
            var result = ElementChangeType.None;
            try
            {
                if (item.IsJoined)
                {
                    // Remembers whether a transaction is already running and what it is called, so
                    // it can be reopened under the same name after the check.
                    var isTransaction = _docH.Transaction != null &&
                                        _docH.Transaction.GetStatus() == TransactionStatus.Started;
                    var transactionName = isTransaction ? _docH.Transaction.GetName() : "";

                    // The current transaction is committed before the provider runs, so the joined
                    // opening data is computed in a separate transaction named by a localized
                    // string. isNotClosed records whether that start succeeded and decides the
                    // commit below.
                    _docH.CommitTransaction(false);

                    var isNotClosed = _docH.StartTransaction(
                        Localization.GetString("commandMepOpeningsRevision"));

                    try
                    {
                        var jampOpeningInsertionData = _joinedOpeningUpdatedInsertionDataProvider.Provide(item);
                        if (jampOpeningInsertionData != null &&
                            jampOpeningInsertionData.Boundary != null)
                        {
                            var parameterDepth = item.oElement.GetMultiLanguageParameter(
                                GlobalParametersOpenings.ParameterName_Depth);
                            if (parameterDepth != null &&
                                parameterDepth.StorageType == StorageType.Double)
                            {
                                var depth = parameterDepth.GetParameterValueAsDoubleNotNullable();
                                // A boundary depth of zero is replaced by the largest depth among
                                // the joined pairs and written back into the provided data. An
                                // empty pair list makes Max throw, and the result stays None.
                                if (DoubleUtilities.IsDoublesEqual(jampOpeningInsertionData.Boundary.Depth, 0))
                                {
                                    jampOpeningInsertionData.Boundary.Depth =
                                        jampOpeningInsertionData.Pairs.Max(x => x.Depth);
                                }
                                // Joined openings share one depth, so a single comparison with a
                                // tolerance of 0.002 covers all of them. For example, a stored
                                // 1.000 against a boundary of 1.0015 counts as equal, while
                                // against 1.003 it gives ChangeDepth.
                                if (!DoubleUtilities.IsDoublesEqual(depth, jampOpeningInsertionData.Boundary.Depth, 0.002))
                                {
                                    result = ElementChangeType.ChangeDepth;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if an exception is thrown above, so the commit and the restart
                        // of the earlier transaction always happen.
                        if (isNotClosed)
                        {
                            _docH.CommitTransaction();
                        }

                        if (isTransaction)
                        {
                            _docH.StartTransaction(transactionName);
                        }
                    }
                }
                else
                {
                    // A single opening is compared against its own freshly computed dimensions.
                    return CheckOpeningDepth(item.oElement, item);
                }
            }
            catch
            {
            }
            return result;
        }

        private ElementChangeType CheckOpeningDepth(
            Element opening,
            ElementPair item)
        {
            var result = ElementChangeType.None;
            try
            {
                // Null insertion data, a null dimension result, a missing depth parameter, or one
                // not stored as a double all leave the result None.
                var insertionData = _insertionDataProvider.Provide(item);

                if (insertionData != null)
                {
                    var freshly = _dimAndShapeProvider.Provide(
                        new OpeningCreationData() { InsertionData = insertionData, Pair = item });
                    if (freshly != null)
                    {
                        var parameterDepth = opening.GetMultiLanguageParameter(
                            GlobalParametersOpenings.ParameterName_Depth);
                        if (parameterDepth != null &&
                            parameterDepth.StorageType == StorageType.Double)
                        {
                            var depth = parameterDepth.GetParameterValueAsDoubleNotNullable();
                            // The tolerance here is 0.0032808398950131233, wider than the joined
                            // path's 0.002. A stored 0.500 against a fresh 0.503 is still equal,
                            // while 0.504 reports ChangeDepth.
                            if (!DoubleUtilities.IsDoublesEqual(depth, freshly.Depth, 0.0032808398950131233))
                            {
                                result = ElementChangeType.ChangeDepth;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        #endregion Methods
    }
}
