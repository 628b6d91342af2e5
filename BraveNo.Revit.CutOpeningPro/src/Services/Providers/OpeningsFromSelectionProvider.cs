/*
 * Turns the user's current Revit selection into the matching opening element pairs. Provide reads
 * selected Generic Model elements through the manager's UI document. It keeps the pairs whose GUID
 * equals a selected element's UniqueId and asks the manager to collect elements for them; if
 * nothing usable is selected, it shows an information message instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using MessageBox = System.Windows.Forms.MessageBox;

namespace BraveNo.Revit.CutOpeningPro.Services.Providers
{
    public class OpeningsFromSelectionProvider : IProvider<List<ElementPair>>
    {
        private CutDocumentManager _docH;
        private List<ElementPair> _allPairs;
        public OpeningsFromSelectionProvider(List<ElementPair> allPairs, CutDocumentManager docH)
        {
            _docH = docH;
            _allPairs = allPairs;
        }

        public List<ElementPair> Provide()
        {
            List <ElementPair> selectedOpeningElementPairs  = null;
            var catCol = new List<int>
            {
                (int)BuiltInCategory.OST_GenericModel
            };
            var selectedOpenings = SelectionUtils.GetElementsFromSelection(_docH.UiDoc, catCol);
            if (!CollectionUtils.IsNullOrEmptyIList(selectedOpenings))
            {
                // Each pair is checked against every selected element, so the cost grows with the
                // number of pairs times the selection size.
                selectedOpeningElementPairs = this._allPairs.FindAll(x => selectedOpenings.Any(s => s.UniqueId == x.GUID));
                if (!CollectionUtils.IsNullOrEmpty(selectedOpeningElementPairs))
                {
                    _docH.CollectElementsForOpeningElementPairs(selectedOpeningElementPairs);
                    
                }
                else
                {
                    MessageBox.Show(Localization.GetString("messageSelectionNotFromCutOpeningElements"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                MessageBox.Show(Localization.GetString("messageJoinUnjoinSelection"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }


            // The result is null when the selection is empty, an empty list when nothing selected
            // matches, and the matched pairs otherwise.
            return selectedOpeningElementPairs;
        }
    }


    
}
