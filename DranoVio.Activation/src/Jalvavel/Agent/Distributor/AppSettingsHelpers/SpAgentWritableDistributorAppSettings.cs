/*
 * Adds a write path to the distributor app settings. UpdateBaseUri replaces the stored base URI
 * and saves the configuration at once, and a null value removes the entry.
 */
using System;
using System.Configuration;

namespace Jalvavel.Agent.Distributor.AppSettingsHelpers
{
	internal class SpAgentWritableDistributorAppSettings : SpAgentDistributorAppSettings
	{
		public SpAgentWritableDistributorAppSettings(System.Configuration.Configuration configuration) : base(configuration)
		{
		}

		public void UpdateBaseUri(Uri value)
		{
			// Removing first keeps one value under the key instead of adding a second one to it.
			_configuration.AppSettings.Settings.Remove(ConfigSettingName);
			if (value != null) _configuration.AppSettings.Settings.Add(ConfigSettingName, value.ToString());
			_configuration.Save();
		}
	}
}
