/*
 * Entry step of agent configuration, handed to the composer passed to IAgentContext.Configure;
 * each of its two choices disables one local store kind and sends the chain down a different
 * branch.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IAgentCommenceConfigurationPhase : IHideObjectMembers
    {
        IAgentExternalStorageConfigurationPhase DisableLocalBoundStorage();

        IAgentHardwareBoundStorageConfigurationPhase DisableLocalStore();
    }
}
