/*
 * Checks whether the pipe or duct that cut an opening still exists. Provide is the only method: a
 * joined opening walks its sub-pairs and stops at the first one whose cutting element is null,
 * reporting Unjoin, while a single opening looks only at its own cutting element and reports
 * Delete. The returned list holds at most one entry, and any exception is swallowed and gives an
 * empty list.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.CuttingElementCheckers
{
    /// <summary>
    /// Reports Delete when a single opening's pipe or duct is gone, and Unjoin when any sub-pair of
    /// a joined opening has lost it.
    /// </summary>
    public class CuttingElementCheckChangeProvider
        : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        #region Fields

        private CutDocumentManager _docH;

        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructor

        public CuttingElementCheckChangeProvider(
            CutDocumentManager docH)
        {
            _docH = docH;
        }

        #endregion Constructor

        #region Methods

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                var typeOfChange = ElementChangeType.None;

                // An empty SubElementPairs collection never enters the loop, so typeOfChange stays
                // None and nothing is reported.
                if (item.IsJoined)
                {
                    foreach (var pair in item.SubElementPairs)
                    {
                        // Delete here only marks a sub-pair as missing its element; the next step
                        // turns it into Unjoin, so a joined opening never reports Delete.
                        typeOfChange = pair.CuttingElement.oElement != null ? ElementChangeType.None : ElementChangeType.Delete;
                        if (typeOfChange != ElementChangeType.None)
                        {
                            typeOfChange = ElementChangeType.Unjoin;
                            // The first missing cutting element decides, so later sub-pairs are
                            // not checked.
                            break;
                        }
                    }
                }
                else
                {
                    typeOfChange = item.CuttingElement.oElement != null ? ElementChangeType.None : ElementChangeType.Delete;
                }

                // None is never added, so an intact opening gets an empty list rather than a list
                // holding None.
                if (typeOfChange != ElementChangeType.None)
                {
                    result.Add(typeOfChange);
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
