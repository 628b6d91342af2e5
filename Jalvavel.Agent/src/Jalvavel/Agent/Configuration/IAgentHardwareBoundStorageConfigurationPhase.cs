/*
 * Reached after DisableLocalStore; turning off hardware-bound storage leads on to the
 * external-storage step.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    
    public interface IAgentHardwareBoundStorageConfigurationPhase : IHideObjectMembers
    {
        IAgentExternalStorageConfigurationPhase DisableHardwareBoundStorage();
    }
}
