/*
 * Internal distributor step: WithDistributorBaseUri loops back for repeated use, WithNamedUser and
 * DisableDistributors finish at the embedded-licenses step, and DisableCheckout falls back to the
 * public distributors step, which still requires DisableDistributor.
 */
using System;

namespace Jalvavel.Agent.Configuration.Internal
{
    public interface IInternalDistributorsConfigurationPhase
    {
        IInternalDistributorsConfigurationPhase WithDistributorBaseUri(Func<Uri> selectBaseUri);
        IAgentEmbeddedLicensesConfigurationPhase WithNamedUser(Func<string> namedUserDiscovery);
        IAgentEmbeddedLicensesConfigurationPhase DisableDistributors();
        IAgentDistributorsConfigurationPhase DisableCheckout();
    }
}
