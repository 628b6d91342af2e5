/*
 * Extends the base app repository with a lookup of apps by short name and of one product by GUID
 * and name.
 */
using Ac21.T4RDock.Models;
using System.Collections.Generic;

namespace DranoVio.Data.Interfaces
{
    public interface IAllAppsRepository : IAppRepository
    {
        List<AppModel> GetAppsByAppShortName(string appShortName);
        ProductModel GetProductByName(string guid, string name);
    }
}
