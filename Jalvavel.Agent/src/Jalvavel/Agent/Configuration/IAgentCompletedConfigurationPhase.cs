using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    /// <summary>
    /// Marks the end of the agent configuration chain.
    /// </summary>
    public interface IAgentCompletedConfigurationPhase : IHideObjectMembers
    {
    }
}
