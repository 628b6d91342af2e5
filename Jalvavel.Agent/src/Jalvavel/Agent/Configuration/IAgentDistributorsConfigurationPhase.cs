/*
 * Step where the distributor is switched off, moving the chain on to the embedded-licenses step.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{

    public interface IAgentDistributorsConfigurationPhase : IHideObjectMembers
    {
        IAgentEmbeddedLicensesConfigurationPhase DisableDistributor();
    }
}
