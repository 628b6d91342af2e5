using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary.Comparers
{
    /// <summary>
    /// Families are the same when their paths are, ignoring case.
    /// </summary>
    public class oFamilyByPathComparer : IEqualityComparer<oFamily>
    {
        public bool Equals(oFamily x, oFamily y)
        {
            return string.Equals(x?.Path, y?.Path, System.StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(oFamily obj)
        {
            return obj?.Path?.ToLower().GetHashCode() ?? 0;
        }
    }
}
