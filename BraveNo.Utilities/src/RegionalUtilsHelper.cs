using System.Globalization;

namespace BraveNo.Utilities
{
    public static class RegionalUtilsHelper
    {
        /// <summary>
        /// The geographical id of the machine's region (176 is the Netherlands).
        /// </summary>
        public static int GetMachineCurrentLocationGeoID()
        {
            return RegionInfo.CurrentRegion.GeoId;
        }
    }
}
