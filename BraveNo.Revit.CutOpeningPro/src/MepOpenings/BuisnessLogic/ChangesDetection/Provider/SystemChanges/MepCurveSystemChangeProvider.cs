/*
 * Compares the system classification, system name and system type name stored for the cutting
 * element with the values MepSystemUtils reads from the element now. A plain pair can yield up to
 * three entries, one per differing property. A joined pair is checked sub-pair by sub-pair and
 * stops after the first sub-pair with any difference, so only that sub-pair's entries are
 * returned. Unlike the dimension check, a joined pair reports the system changes themselves, not
 * Unjoin.
 */
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.SystemChanges
{
    /// <summary>
    /// Поставщик изменений, отвечающий за анализ изменений системных свойств у
    /// вырезающего элемента
    /// </summary>
    public class MepCurveSystemChangeProvider : IChangesProvider
    {
        /// <summary>
        /// Менеджер открытых в рем документов
        /// </summary>
        private CutDocumentManager _docH;        

        public MepCurveSystemChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var retList = new List<ElementChangeType>();
            try
            {
                if (item.IsJoined)
                {
                    foreach (var subPair in item.SubElementPairs)
                    {
                        // A sub-pair whose cutting element is missing from the model is skipped,
                        // not reported.
                        if (subPair.CuttingElement.oElement != null)
                        {
                            if (subPair.CuttingElement.SystemClassification !=
                                MepSystemUtils.GetSystemClassification(subPair.CuttingElement.oElement))
                            {
                                retList.Add(ElementChangeType.ChangedSystemClassification);
                            }

                            if (subPair.CuttingElement.SystemName !=
                                MepSystemUtils.GetSystemName(subPair.CuttingElement.oElement))
                            {
                                retList.Add(ElementChangeType.ChangedSystemName);
                            }

                            if (subPair.CuttingElement.SystemTypeName !=
                                MepSystemUtils.GetSystemTypeName(subPair.CuttingElement.oElement))
                            {
                                retList.Add(ElementChangeType.ChangedSystemType);
                            }
                        }
                        // retList stays empty until a difference is found, so this break fires
                        // right after the first differing sub-pair.
                        if(retList.Any())
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // A null CuttingElement throws a NullReferenceException here, which is caught
                    // below, leaving an empty list. Entries added before an exception in
                    // MepSystemUtils are kept.
                    if (item.CuttingElement.oElement != null)
                    {
                        if (item.CuttingElement.SystemClassification !=
                            MepSystemUtils.GetSystemClassification(item.CuttingElement.oElement))
                        {
                            retList.Add(ElementChangeType.ChangedSystemClassification);
                        }

                        if (item.CuttingElement.SystemName !=
                            MepSystemUtils.GetSystemName(item.CuttingElement.oElement))
                        {
                            retList.Add(ElementChangeType.ChangedSystemName);
                        }

                        if (item.CuttingElement.SystemTypeName !=
                            MepSystemUtils.GetSystemTypeName(item.CuttingElement.oElement))
                        {
                            retList.Add(ElementChangeType.ChangedSystemType);
                        }
                    }
                }                                                       
            }
            catch { }            
            return retList;
        }
    }
}
