/*
 * Last choice in the agent chain: either method yields the completed phase that Configure's
 * composer must return, with embedded licenses either disabled or auto-detected.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IAgentEmbeddedLicensesConfigurationPhase : IHideObjectMembers
    {
        IAgentCompletedConfigurationPhase DisableEmbeddedLicenses();
        IAgentCompletedConfigurationPhase WithEmbeddedLicensesAutoDetected();
    }
}
