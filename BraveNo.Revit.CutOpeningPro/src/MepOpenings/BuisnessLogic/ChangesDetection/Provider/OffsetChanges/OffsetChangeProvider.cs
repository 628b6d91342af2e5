/*
 * Detects whether the offsets read from the opening element's parameters disagree with the values
 * stored in the pair. Four parameters are checked in a fixed order, each fetched with
 * GetMultiLanguageParameter: cut offset, additional top, additional bottom and depth offset.
 * Checking stops at the first one that differs. For openings of OpeningSizeType.DefinedSize the
 * stored values are ignored and any nonzero parameter counts as a change; for other size types the
 * parameter must match the stored value. The result is either empty or a single ChangeCutOffset,
 * and any exception also yields an empty list.
 */
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.OffsetChanges
{
    /// <summary>
    /// Поставщик изменений, отвечающий за анализ изменений в смещениях, заданных в
    /// пустоте
    /// </summary>
    public class OffsetChangeProvider : IChangesProvider
    {
        /// <summary>
        /// Менеджер открытых в рем документов
        /// </summary>
        private CutDocumentManager _docH;

        public OffsetChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var retList = new List<ElementChangeType>();
            try
            {
                // These four locals start at zero and are overwritten only when the matching
                // parameter exists with Double storage.
                var defCutOffset = 0d;
                var definedAdditionalTopCutOffset = 0d;
                var definedAdditionalBottomCutOffset = 0d;
                var definedDepthOffset = 0d;
                // Without an opening element there is nothing to read, so the list stays empty.
                if (item.oElement != null)
                {
                    var toRet = ElementChangeType.None;
                    //Проверяем текущую установленную глубину сквозного отверстия
                    var currParam = ParameterUtils.GetMultiLanguageParameter(item.oElement, 
                        GlobalParametersOpenings.ParameterName_CutOffset);
                    // A missing parameter, or one not stored as Double, skips this check instead
                    // of counting as a change.
                    if (currParam != null && 
                        currParam.StorageType == Autodesk.Revit.DB.StorageType.Double)
                    {
                        defCutOffset = ParameterUtils.GetParameterValueAsDoubleNotNullable(currParam);
                        //Если запись в ремке не совпадает с записью в типоразмере
                        if (!DoubleUtilities.IsDoublesEqual(item.CutOffset, defCutOffset) &&
                            item.OpeningDimensionsType != OpeningSizeType.DefinedSize)
                        {
                            // For example, with a size type other than DefinedSize, a stored
                            // CutOffset of 0.05 and a parameter of 0.08 give ChangeCutOffset.
                            // Values of 0.05 and 0.05 give nothing, since equality is tested with
                            // DoubleUtilities.IsDoublesEqual rather than ==.
                            toRet = ElementChangeType.ChangeCutOffset;
                        }
                        else if (item.OpeningDimensionsType == OpeningSizeType.DefinedSize &&
                                !DoubleUtilities.IsDoublesEqual(0, defCutOffset))
                        {
                            // DefinedSize openings must carry zero offsets. A parameter of 0.08 is
                            // a change even if the pair also stored 0.08, while 0 passes.
                            toRet = ElementChangeType.ChangeCutOffset;
                        }
                    }

                    // Each later check runs only while no change has been found, so at most one
                    // ChangeCutOffset is produced even if several offsets differ.
                    if (toRet == ElementChangeType.None)
                    {
                        currParam = ParameterUtils.GetMultiLanguageParameter(item.oElement, 
                            GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
                        if (currParam != null && 
                            currParam.StorageType == Autodesk.Revit.DB.StorageType.Double)
                        {
                            // The top offset follows the same two rules as the cut offset: it is
                            // compared with AdditionalTopCutOffset, or required to be zero for
                            // DefinedSize.
                            definedAdditionalTopCutOffset = 
                                ParameterUtils.GetParameterValueAsDoubleNotNullable(currParam);
                            //Если запись в ремке не совпадает с записью в типоразмере
                            if (!DoubleUtilities.IsDoublesEqual(item.AdditionalTopCutOffset,
                                                                definedAdditionalTopCutOffset) &&
                                item.OpeningDimensionsType != OpeningSizeType.DefinedSize)
                            {
                                toRet = ElementChangeType.ChangeCutOffset;
                            }
                            else if (item.OpeningDimensionsType == OpeningSizeType.DefinedSize &&
                                !DoubleUtilities.IsDoublesEqual(0d, definedAdditionalTopCutOffset))
                            {
                                toRet = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    if (toRet == ElementChangeType.None)
                    {
                        currParam = ParameterUtils.GetMultiLanguageParameter(item.oElement,
                            GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
                        if (currParam != null &&
                            currParam.StorageType == Autodesk.Revit.DB.StorageType.Double)
                        {
                            // The bottom offset is compared with AdditionalBottomCutOffset under
                            // the same rules.
                            definedAdditionalBottomCutOffset =
                                ParameterUtils.GetParameterValueAsDoubleNotNullable(currParam);
                            //Если запись в ремке не совпадает с записью в типоразмере
                            if (!DoubleUtilities.IsDoublesEqual(item.AdditionalBottomCutOffset,
                                                                definedAdditionalBottomCutOffset) &&
                                item.OpeningDimensionsType != OpeningSizeType.DefinedSize)
                            {
                                toRet = ElementChangeType.ChangeCutOffset;
                            }
                            else if (item.OpeningDimensionsType == OpeningSizeType.DefinedSize &&
                                !DoubleUtilities.IsDoublesEqual(0d, definedAdditionalBottomCutOffset))
                            {
                                toRet = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    if (toRet == ElementChangeType.None)
                    {
                        currParam = ParameterUtils.GetMultiLanguageParameter(item.oElement,
                            GlobalParametersOpenings.ParameterName_DepthOffset);
                        if (currParam != null &&
                            currParam.StorageType == Autodesk.Revit.DB.StorageType.Double)
                        {
                            // The depth offset reports the same ChangeCutOffset type as the other
                            // three, so callers cannot tell from the result which offset moved.
                            definedDepthOffset =
                                ParameterUtils.GetParameterValueAsDoubleNotNullable(currParam);
                            //Сравниваем с записью в рем файле
                            if (item.OpeningDimensionsType != OpeningSizeType.DefinedSize &&
                                !DoubleUtilities.IsDoublesEqual(item.DepthOffset, definedDepthOffset))
                            {
                                toRet = ElementChangeType.ChangeCutOffset;
                            }
                            else if (item.OpeningDimensionsType == OpeningSizeType.DefinedSize &&
                                !DoubleUtilities.IsDoublesEqual(0, definedDepthOffset))
                            {
                                toRet = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }
                    // toRet is None here when every present parameter matched, or when none of the
                    // four could be read.
                    if (toRet != ElementChangeType.None)
                    {
                        retList.Add(toRet);
                    }                    
                }
            }
            catch { }            
            return retList;
        }
    }
}
