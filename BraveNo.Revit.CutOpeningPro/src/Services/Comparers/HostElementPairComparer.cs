/*
 * Makes ElementPair sets and lookups treat two pairs as one when their host elements share both Id
 * and GUID, whatever their cutting elements. A null on either side compares unequal, and the hash
 * joins the GUID and Id text so equal pairs hash alike.
 */
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;


/*
 * Compares using element ID, GUID value
 */
namespace BraveNo.Revit.CutOpeningPro.Services.Comparers
{
    public class HostElementPairComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null &&
                x.HostElement.Id == y.HostElement.Id &&
                x.HostElement.GUID == y.HostElement.GUID)
                return true;

            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            return (pair.HostElement.GUID + pair.HostElement.Id.ToString()).GetHashCode();
        }
    }
}
