/*
 * Exposes checkout disabling on the public commence phase by casting it back to the concrete
 * CommenceConfigurationPhase, so any other implementation throws InvalidCastException. The
 * returned phase wraps the updated internal state, so callers must continue the chain from it.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Internal
{
    public static class DistributorCommenceConfigurationPhaseInternalExtensions
    {
        public static IDistributorCommenceConfigurationPhase DisableCheckout(this IDistributorCommenceConfigurationPhase that)
        {
            var cpNext = that.AsCommenceConfigurationPhase().WithCheckoutDisabled();

            return cpNext;
        }

        private static AgentDistributorsConfigurationExtensions.CommenceConfigurationPhase AsCommenceConfigurationPhase(this IDistributorCommenceConfigurationPhase phase)
        {
            var r = (AgentDistributorsConfigurationExtensions.CommenceConfigurationPhase)phase;

            return r;
        }
    }
}
