using System;
using System.Configuration;

namespace Jalvavel.Agent.Distributor.AppSettingsHelpers
{
	/// <summary>
	/// The network licence server's address, kept in the appSettings of the dock's configuration file.
	/// </summary>
	internal class SpAgentDistributorAppSettings
	{
		protected const string ConfigSettingName = "Jalvavel.Agent.DistributorBaseUri";

		protected readonly System.Configuration.Configuration _configuration;

		public SpAgentDistributorAppSettings(System.Configuration.Configuration configuration)
		{
			if (configuration == null) throw new ArgumentNullException("configuration");
			_configuration = configuration;
		}

		/// <summary>
		/// The configuration file beside the dock's assembly ({assembly}.config).
		/// </summary>
		public static System.Configuration.Configuration OpenConfiguration()
		{
			return ConfigurationManager.OpenExeConfiguration(typeof(SpAgentDistributorAppSettings).Assembly.Location);
		}

		/// <summary>
		/// Null when no address is set or it is not an absolute address.
		/// </summary>
		public Uri BaseUri
		{
			get
			{
				var setting = _configuration.AppSettings.Settings[ConfigSettingName];
				return setting != null && Uri.TryCreate(setting.Value, UriKind.Absolute, out var uri) ? uri : null;
			}
		}
	}
}
