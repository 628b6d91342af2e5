/*
 * Turns off local-bound, removable and cloud storage in one call by chaining the three disable
 * steps, and returns the phase that accepts distributor configuration.
 */
using System;
using Jalvavel.Agent.Configuration.Internal;

namespace Jalvavel.Agent.Configuration
{
    public static class DistributorDisableStorageExtensions
    {
        public static IAgentDistributorsConfigurationPhase DisableStorage(this IAgentCommenceConfigurationPhase that)
        {
            if (that == null) throw new ArgumentNullException("that");

            return that.DisableLocalBoundStorage().DisableRemovableStorage().DisableCloudStorage();
        }
    }
}
