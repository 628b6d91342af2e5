using System;
using Jalvavel.Agent;
using Jalvavel.Agent.Distributor.AppSettingsHelpers;

namespace DranoVio.Activation.NLM
{
    /// <summary>
    /// The network licence server's address, kept in the dock's configuration file where the
    /// licensing agent reads it.
    /// </summary>
    public static class DistributorConfigurationRepository
    {
        public static string Load()
        {
            return SpAgent.Configuration.DistributorBaseUri?.ToString();
        }

        /// <summary>
        /// An empty address removes the setting.
        /// </summary>
        public static void Save(NLMViewModel nlm)
        {
            var settings = new SpAgentWritableDistributorAppSettings(SpAgentDistributorAppSettings.OpenConfiguration());
            settings.UpdateBaseUri(string.IsNullOrWhiteSpace(nlm.DistributorUrl) ? null : new Uri(nlm.DistributorUrl));
        }
    }
}
