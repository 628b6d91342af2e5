/*
 * Makes ElementPair sets and lookups treat two pairs as one when their cutting elements share both
 * Id and GUID, whatever their hosts. A null on either side compares unequal, and the hash joins
 * the GUID and Id text so equal pairs hash alike.
 */
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;


/*
 * Compares using pipe ID, GUID value
 */
namespace BraveNo.Revit.CutOpeningPro.Services.Comparers
{
    public class CuttingElementPairComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null &&
                x.CuttingElement.Id == y.CuttingElement.Id &&
                x.CuttingElement.GUID == y.CuttingElement.GUID)
                return true;

            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            return (pair.CuttingElement.GUID + pair.CuttingElement.Id.ToString()).GetHashCode();
        }
    }
}
