/*
 * Makes distinct or grouping operations treat ElementPair objects as one when host family name and
 * host type name both match, whatever elements the pairs hold.
 */
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

/*
 * Compares using host family name and host type name
 */
namespace BraveNo.Revit.CutOpeningPro.Services.Comparers
{
    public class HostElementPairByNameComparer : IEqualityComparer<ElementPair>
    {
        public bool Equals(ElementPair x, ElementPair y)
        {
            if (x != null && y != null &&
                x.HostFamilyName == y.HostFamilyName &&
                x.HostTypeName == y.HostTypeName)
                return true;

            return false;
        }

        public int GetHashCode(ElementPair pair)
        {
            // Joined names can collide, as family "AB" with type "C" and family "A" with type "BC"
            // do, but Equals still compares the two names separately.
            return (pair.HostFamilyName + pair.HostTypeName).GetHashCode();
        }
    }
}
