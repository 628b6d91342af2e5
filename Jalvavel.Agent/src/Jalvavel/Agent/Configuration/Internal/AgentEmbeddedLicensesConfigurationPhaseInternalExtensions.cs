namespace Jalvavel.Agent.Configuration.Internal
{
    using System;

    /// <summary>
    /// <see cref="IAgentEmbeddedLicensesConfigurationPhase"/> extension methods.
    /// </summary>
    public static class AgentEmbeddedLicensesConfigurationPhaseInternalExtensions
    {
        /// <summary>
        /// Completes the configuration.
        /// </summary>
        /// <param name="that">The agent configuration.</param>
        /// <returns>The configuration context.</returns>
        public static IAgentCompletedConfigurationPhase InternalCompleteWithDefaults(this IAgentEmbeddedLicensesConfigurationPhase that)
        {
            if (that == null)
            {
                throw new ArgumentNullException("that");
            }

            // The default completion auto-detects embedded licenses; there is no option for
            // supplying them explicitly.
            return that.WithEmbeddedLicensesAutoDetected();
        }
    }
}
