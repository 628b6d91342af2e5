/*
 * Pairs an element with the link instance it is seen through, and exposes the element's document
 * and a combined unique id that is built once and cached.
 */
using BraveNo.Common.Filtering.Interfaces;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Models.BimElement
{
    public class ElementAndDocInstance : IBimElement
    {
        public Instance DocInst { get; set; }

        public Element E { get; set; }

        public Document Doc => E?.Document;

        private string _uGUID = "";

        public string UGUID
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_uGUID))
                {
                    // For instance id "L" and element id "E" this gives "L-E". The "-" makes the
                    // value non-blank, so it is cached on the first read and later changes to
                    // DocInst or E do not update it.
                    _uGUID = DocInst?.UniqueId + "-" + E?.UniqueId;
                }
                return _uGUID;
            }
        }
    }
}
