/*
 * Checks whether an opening's structural host is still the one recorded in its pair. For a host
 * whose DocInfo has no link instance, it rereads the host data from the opening and flags
 * ChangeHost when the unique ids differ. When no host can be read there, or in every other case,
 * it flags NotFoundStructuralHost if the pair holds no host element.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.HostChanges
{
    public class HostChangeProvider : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
  {
        private CutDocumentManager _docH;

        public HostChangeProvider (CutDocumentManager docH)
        {
            _docH = docH;

        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
         List<ElementChangeType> changes = new List<ElementChangeType>();


            try
            {
                ElementInfoCS info = null;
                // Only hosts without a link instance are compared by id. Linked hosts, and pairs
                // without an element or DocInfo, fall to the else branch, which checks only that a
                // host element exists.
                if (item.oElement != null && item.HostElement?.DocInfo != null && item.HostElement.DocInfo.LinkDocInst == null)
                {
                    if ((info = ElementInfoCS.GetHostData(item.oElement))?.HostElement != null)
                    {

                        // The pair's stored GUID is compared with the UniqueId string of the host
                        // currently read from the element.
                        if (item.HostElement?.GUID != info.HostElement.UniqueId)
                        {
                            changes.Add(ElementChangeType.ChangeHost);
                        }
                    }
                    else if (item?.HostElement?.oElement == null)
                    {
                        changes.Add(ElementChangeType.NotFoundStructuralHost);
                    }
                }

                else if (item?.HostElement?.oElement == null)
                {
                    changes.Add(ElementChangeType.NotFoundStructuralHost);
                }
            }
            catch
            {

            }
            // Exceptions are swallowed, so the list is either empty or holds a single entry.
            return changes;
        }
    }
}
