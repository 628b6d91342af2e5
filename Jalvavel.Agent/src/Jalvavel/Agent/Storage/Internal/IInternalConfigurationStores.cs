/*
 * Exposes the configuration stores as a sequence.
 */
using System.Collections.Generic;

namespace Jalvavel.Agent.Storage.Internal
{
    public interface IInternalConfigurationStores
    {
        IEnumerable<IInternalConfigurationStore> All();
    }
}
