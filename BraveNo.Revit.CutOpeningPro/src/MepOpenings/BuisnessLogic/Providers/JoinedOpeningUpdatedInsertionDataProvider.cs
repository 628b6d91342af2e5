/*
 * Computes the insertion data an opening pair would get after the unjoin chain processes it,
 * without keeping any model change. Provide works on an XML-serialized clone of the pair and opens
 * a sub-transaction. It runs the unjoin chain on the clone, regenerates, and refreshes each
 * resulting pair's Depth from its opening element. It then passes those pairs to the
 * insertion-info provider and rolls the sub-transaction back, so the result describes a document
 * state that is never kept.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities.SerializationUtils;
using SerializationUtils = BraveNo.Utilities.SerializationUtils;
using System;
using System.Collections.Generic;
using BraveNo.Utilities;


namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class JoinedOpeningUpdatedInsertionDataProvider : IValueProvider<ElementPair, JoinOpeningInsertionData>
    {
        CutDocumentManager _docH;
        IOpeningProcessorChain _openingsUnjoiner;
        IValueProvider<List<ElementPair>, JoinOpeningInsertionData> _insertionInfoProvider;

        /// <summary>
        /// The unjoin chain is built from a provider that recalculates pairs and an opening
        /// inserter from OpeningInserterFactory; every collaborator shares the same
        /// CutDocumentManager.
        /// </summary>
        public JoinedOpeningUpdatedInsertionDataProvider(CutDocumentManager docH)
        {
            _docH = docH;

            var deletingProvider = new OpeningInserterFactory().Construct(_docH);

            var pairProvider = new RecalculatedPairProvider(_docH, new PairInfoFillerProvider(_docH)); 

            _openingsUnjoiner = new OpeningUnjoinChainFactory(pairProvider, deletingProvider)
                .Construct(_docH);

            _insertionInfoProvider = new InsertionInfoProviderFactory(_docH).Construct();

        }
        public JoinOpeningInsertionData Provide(ElementPair item)
        {
            try
            {
                JoinOpeningInsertionData result = null;
                // The chain and the Depth updates below act on this copy rather than on the
                // caller's item; a null copy ends in a null return.
                var updatedPair = SerializationUtils.Serializer.CloneObjectByXmlSerialization(item);

                if (updatedPair != null)
                {
                    // Revit only starts a SubTransaction inside an already open Transaction, so
                    // callers must have one running on this document.
                    SubTransaction st = new SubTransaction(_docH.Doc);
                    try
                    {
                        st.Start();

                        // Elements for the pair are collected before the unjoin chain runs on it.
                        _docH.CollectElementsForOpeningElementPairs(new List<ElementPair>() { updatedPair });


                        var unjoinedPairs = _openingsUnjoiner?.ProcessOpenings(new List<ElementPair>() { updatedPair }, null);
                        if (!CollectionUtils.IsNullOrEmptyIList(unjoinedPairs))
                        {

                            // Regeneration lets the Depth parameter read below reflect the unjoin
                            // just made.
                            _docH.RegenerateDocument();

                            foreach (var openingPair in unjoinedPairs)
                            {
                                if (openingPair.oElement != null)
                                {
                                    var openingParam = ParameterUtils.GetMultiLanguageParameter(openingPair.oElement, GlobalParametersOpenings.ParameterName_Depth);
                                    openingPair.Depth = ParameterUtils.GetParameterValueAsDoubleNotNullable(openingParam);
                                }
                            }
                            // Null or empty chain output skips this, leaving result null.
                            result = _insertionInfoProvider?.Provide(unjoinedPairs);
                        }
                        // Rolled back whether or not a result was found, discarding the unjoin;
                        // the returned data is computed before this point.
                        st.RollBack();
                        // Data without a Boundary counts as no result and falls through to null.
                        if (result != null && result.Boundary != null)
                            return result;
                    }

                    catch (Exception)
                    {
                        // Start itself may be what threw, so RollBack is only called on a
                        // sub-transaction that actually started.
                        if (st.GetStatus() == TransactionStatus.Started)
                        {
                            st.RollBack();
                        }
                    }
                }
            }
            catch
            {

            }

            // Reached on any exception, a null copy, empty unjoin output or a missing boundary.
            return null;
        }
    }
}
