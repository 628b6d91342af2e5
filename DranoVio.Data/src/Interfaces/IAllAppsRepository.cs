using Ac21.T4RDock.Models;
using System.Collections.Generic;

namespace DranoVio.Data.Interfaces
{
    public interface IAllAppsRepository : IAppRepository
    {
        /// <summary>
        /// The parameter is named feature but is used as an app short name.
        /// </summary>
        List<AppModel> GetAppsByAppShortName(string feature);
        /// <summary>
        /// Looks up a product from a guid and a name given in that order.
        /// </summary>
        ProductModel GetProductByName(string guid, string name);
    }
}
