/*
 * Configuration step whose one move switches off cloud storage and carries the chain on to the
 * distributors step.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IAgentCloudStorageConfigurationPhase : IHideObjectMembers
    {


        IAgentDistributorsConfigurationPhase DisableCloudStorage();
    }
}
