namespace Jalvavel.Agent.Configuration.Internal
{
    using System;

    /// <summary>
    /// <see cref="IInternalDistributorsConfigurationPhase"/> extension methods.
    /// </summary>
    public static class AgentInternalDistributorsConfigurationPhaseInternalExtensions
    {
        /// <summary>
        /// Provides the <see cref="IAgentEmbeddedLicensesConfigurationPhase"/>.
        /// </summary>
        /// <param name="that">The current configuration phase.</param>
        /// <returns>The next configuration phase.</returns>
        public static IAgentEmbeddedLicensesConfigurationPhase NextPhase(this IInternalDistributorsConfigurationPhase that)
        {
            // The null check runs before the cast so a missing receiver gives
            // ArgumentNullException rather than NullReferenceException.
            if (that == null)
            {
                throw new ArgumentNullException("that");
            }

            // Moving to the embedded licenses phase here always disables the distributor; there is
            // no path in this method that keeps it enabled.
            return ((IAgentDistributorsConfigurationPhase)that).DisableDistributor();
        }

        /// <summary>
        /// Completes the configuration with defaults.
        /// </summary>
        /// <param name="that">The current configuration phase.</param>
        /// <returns>The completed configuration phase.</returns>
        public static IAgentCompletedConfigurationPhase InternalCompleteWithDefaults(this IInternalDistributorsConfigurationPhase that)
        {
            if (that == null)
            {
                throw new ArgumentNullException("that");
            }

            // Completing with defaults means disabling the distributor first and then taking the
            // embedded licenses defaults.
            return that.NextPhase().InternalCompleteWithDefaults();
        }

        /// <summary>
        /// Returns the implementation type.
        /// </summary>
        /// <param name="that">The agent service configuration stage configuration seed.</param>
        /// <returns>The distributor configuration object.</returns>
        public static IAgentDistributorsConfigurationPhase AsImpl(this IInternalDistributorsConfigurationPhase that)
        {
            if (that == null)
            {
                throw new ArgumentNullException("that");
            }

            // This is a hard cast, so any other implementation of the interface throws
            // InvalidCastException instead of returning null.
            return (AgentConfigurator.AgentDistributorsPhase)that;
        }
    }
}
