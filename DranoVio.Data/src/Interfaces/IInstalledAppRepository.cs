/*
 * Extends the base app repository with lookups of installed apps: one app by GUID, or all of them.
 */
using Ac21.T4RDock.Models;
using System.Collections.Generic;

namespace DranoVio.Data.Interfaces
{
    public interface IInstalledAppRepository : IAppRepository
    {
        AppModel GetInstalledAppByAppGuid(string appGuid);
        List<AppModel> GetInstalledApps();
    }
}
