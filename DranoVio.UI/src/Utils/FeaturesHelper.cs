using System.Collections.Generic;
using System.Linq;
using Ac21.T4RDock.Models;

namespace DranoVio.UI.Utils
{
    /// <summary>
    /// Feature helper class
    /// </summary>
    public class FeaturesHelper
    {
        /// <summary>
        /// Checks whether any license covers all of the given features
        /// </summary>
        /// <param name="features"></param>
        /// <param name="allLicenses"></param>
        /// <returns></returns>
        public static bool IsFeaturesSetExist(List<AppModel> features, List<LicenseItemModel> allLicenses)
        {
            foreach (var item in allLicenses)
            {
                // Intersect yields distinct names, so a license matches only when it holds every
                // distinct requested name. For example, A,B against a license with A,B,C gives 2
                // == 2. Duplicate requested names never match.
                int x = features.Select(f => f.AppShortName).Intersect(item.Features.ToList()).Count();
                int y = item.Features.ToList().Intersect(features.Select(f => f.AppShortName)).Count();

                if (x == y && x == features.Count())
                {
                    return true;
                }
            }
            // This is also reached when there are no licenses. An empty feature list matches any
            // license.
            return false;
        }

    }
}
