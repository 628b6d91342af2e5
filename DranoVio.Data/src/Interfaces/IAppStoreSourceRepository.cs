/*
 * Contract with a single call that returns an AppStoreSource.
 */
using Ac21.T4RDock.Models.DTO;

namespace DranoVio.Data.Interfaces
{
    public interface IAppStoreSourceRepository
    {
        AppStoreSource GetAppStoreSource();
    }
}
