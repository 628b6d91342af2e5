/*
 * Builds agent configuration data through a fixed chain of phase objects: commence, hardware-bound
 * storage, external storage, cloud storage, distributors, embedded licenses, completed. Every
 * phase wraps the same ConfigurationBuilder.ConfigurationData, so each id and parameter a step
 * records lands in that one object, and moving to the next phase only creates a new wrapper over
 * it. The public interface methods cover the disable paths, while the With steps sit on internal
 * interfaces that the extension methods reach by casting back to these classes. The data rejects a
 * repeated id or key, so a recipe that records the same option twice throws
 * InvalidOperationException.
 */
using System;
using Jalvavel.Agent.Configuration;
using Jalvavel.Agent.Configuration.Internal;
using Jalvavel.Agent.Internal;

internal static class AgentConfigurator
{
	public static IProductData BuildAgentConfiguration( Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase> recipe )
	{
		// The lambda is an Action, so the completed phase returned by the recipe is dropped and
		// only what the recipe wrote into the data counts. The return type means the recipe must
		// reach a phase that can produce it.
		return ConfigurationBuilder.BuildConfiguration( data => recipe.Invoke( new AgentCommencePhase( data ) ) );
	}

	internal class AgentCommencePhase : IAgentCommenceConfigurationPhase, IHideObjectMembers
	{
		readonly ConfigurationBuilder.ConfigurationData context;

		internal AgentCommencePhase( ConfigurationBuilder.ConfigurationData context )
		{
			this.context = context;
		}

		/// <summary>
		/// The hardware-bound phase is created only to pass straight on to external storage, so
		/// neither local step records anything.
		/// </summary>
		IAgentExternalStorageConfigurationPhase IAgentCommenceConfigurationPhase.DisableLocalBoundStorage()
		{
			return NextHardwareBoundPhase().ToExternalStoragePhase();
		}

		IAgentHardwareBoundStorageConfigurationPhase IAgentCommenceConfigurationPhase.DisableLocalStore()
		{
			return NextHardwareBoundPhase();
		}

		/// <summary>
		/// Returns a new commence wrapper over the same data, so the id stays recorded whichever
		/// instance the caller keeps. A second call with the same Guid throws
		/// InvalidOperationException.
		/// </summary>
		internal AgentCommencePhase AddStoreTypeId( Guid id )
		{
			this.context.AddId( id );
			return new AgentCommencePhase( this.context );
		}

		internal AgentCommencePhase AddCoreParameter( string key, object value )
		{
			this.context.AddParameter( key, value );
			return new AgentCommencePhase( this.context );
		}

		internal AgentHardwareBoundStoragePhase NextHardwareBoundPhase()
		{
			return new AgentHardwareBoundStoragePhase( this.context );
		}
	}

	internal class AgentHardwareBoundStoragePhase : IAgentHardwareBoundStorageConfigurationPhase, IHideObjectMembers, IInternalHardwareBoundStorageConfigurationPhase
	{
		private readonly ConfigurationBuilder.ConfigurationData context;

		internal AgentHardwareBoundStoragePhase( ConfigurationBuilder.ConfigurationData context )
		{
			this.context = context;
		}

		internal AgentHardwareBoundStoragePhase AddHardwareStoreTypeId( Guid id )
		{
			this.context.AddId( id );
			return new AgentHardwareBoundStoragePhase( this.context );
		}

		internal AgentHardwareBoundStoragePhase AddHardwareParameter( string key, object value )
		{
			this.context.AddParameter( key, value );
			return new AgentHardwareBoundStoragePhase( this.context );
		}

		IAgentExternalStorageConfigurationPhase IAgentHardwareBoundStorageConfigurationPhase.DisableHardwareBoundStorage()
		{
			return ToExternalStoragePhase();
		}

		/// <summary>
		/// Records the root path under "srp", the initializer under "dia" and a fixed store type
		/// id, then moves to external storage. The returned wrappers are discarded because the
		/// writes already reached the shared data. Calling this twice on the same data throws at
		/// the "srp" key before the id is reached.
		/// </summary>
		IAgentExternalStorageConfigurationPhase IInternalHardwareBoundStorageConfigurationPhase.WithHardwareBoundStorage( string rootPath, Action<System.IO.DirectoryInfo> initialize )
		{
			this.AddHardwareParameter( "srp", rootPath );
			this.AddHardwareParameter( "dia", initialize );

			this.AddHardwareStoreTypeId( new Guid( "7B2F9415CF57495F9FCFC980110DE3E8" ) );

			return this.ToExternalStoragePhase();
		}

		internal AgentExternalStoragePhase ToExternalStoragePhase()
		{
			return new AgentExternalStoragePhase( this.context );
		}
	}

	internal class AgentExternalStoragePhase : IAgentExternalStorageConfigurationPhase, IHideObjectMembers, IInternalRemovableConfigurationPhase, IInternalChallengeConfigurationPhase
	{
		private readonly ConfigurationBuilder.ConfigurationData context;

		internal AgentExternalStoragePhase( ConfigurationBuilder.ConfigurationData context )
		{
			this.context = context;
		}

		/// <summary>
		/// Passes through the cloud storage and distributors phases without recording anything, and
		/// hands the distributors phase to that extension class's NextPhase.
		/// </summary>
		IAgentEmbeddedLicensesConfigurationPhase IAgentExternalStorageConfigurationPhase.DisableExternalStorage()
		{
			return AgentInternalDistributorsConfigurationPhaseInternalExtensions.NextPhase( this.ToCloudStoragePhase().ToDistributorsPhase() );
		}

		/// <summary>
		/// Goes through the internal removable and challenge steps, neither of which records
		/// anything on this path, and ends at a new cloud storage phase.
		/// </summary>
		IAgentCloudStorageConfigurationPhase IAgentExternalStorageConfigurationPhase.DisableRemovableStorage()
		{
			return ( ( IInternalRemovableConfigurationPhase )this ).DisableRemovableStorage().DisableChallengeHandling();
		}

		internal AgentCloudStoragePhase ToCloudStoragePhase()
		{
			return new AgentCloudStoragePhase( this.context );
		}

		/// <summary>
		/// Returns this same object because it also implements the challenge phase, so the next
		/// step keeps the shared data. The discovery id and the "dd" entry are recorded together.
		/// </summary>
		IInternalChallengeConfigurationPhase IInternalRemovableConfigurationPhase.WithDiscovery( Func<System.Collections.Generic.IEnumerable<string>> discover )
		{
			this.context.AddId( new Guid( "76D6F7E79ACD43BF9AB2DEEC25BA83E0" ) );
			this.context.AddParameter( "dd", discover );
			return this;
		}

		IInternalChallengeConfigurationPhase IInternalRemovableConfigurationPhase.DisableRemovableStorage()
		{
			return this;
		}

		/// <summary>
		/// Stores the handler under "ch" and moves on. DisableChallengeHandling reaches the same
		/// phase without recording anything.
		/// </summary>
		IInternalCloudStorageConfigurationPhase IInternalChallengeConfigurationPhase.WithChallengeHandler( Func<Jalvavel.Agent.Storage.IStore, byte[], byte[]> handler )
		{
			this.context.AddParameter( "ch", handler );
			return this.ToCloudStoragePhase();
		}

		IAgentCloudStorageConfigurationPhase IInternalChallengeConfigurationPhase.DisableChallengeHandling()
		{
			return this.ToCloudStoragePhase();
		}
	}

	/// <summary>
	/// WithAzureStorage and WithCustomId return this, so they can be chained before WithCloudStore.
	/// WithCloudStore records the cloud store id and is the only step here that moves on with
	/// something recorded. Each key or id can be recorded once per data object.
	/// </summary>
	internal class AgentCloudStoragePhase : IAgentCloudStorageConfigurationPhase, IHideObjectMembers, IInternalCloudStorageConfigurationPhase
	{
		private readonly ConfigurationBuilder.ConfigurationData context;

		internal AgentCloudStoragePhase( ConfigurationBuilder.ConfigurationData context )
		{
			this.context = context;
		}

		internal AgentDistributorsPhase ToDistributorsPhase()
		{
			return new AgentDistributorsPhase( this.context );
		}

		IAgentDistributorsConfigurationPhase IAgentCloudStorageConfigurationPhase.DisableCloudStorage()
		{
			return this.ToDistributorsPhase();
		}

		IInternalDistributorsConfigurationPhase IInternalCloudStorageConfigurationPhase.WithCloudStore()
		{
			this.context.AddId( new Guid( "0905BBCA20C74ACC967C5747D2A89AAB" ) );
			return this.ToDistributorsPhase();
		}

		IInternalCloudStorageConfigurationPhase IInternalCloudStorageConfigurationPhase.WithAzureStorage( Func<Tuple<object, string>> azureBlobStorageConfiguration )
		{
			this.context.AddParameter( "ab", azureBlobStorageConfiguration );
			return this;
		}

		IInternalCloudStorageConfigurationPhase IInternalCloudStorageConfigurationPhase.WithCustomId( Func<string> gsi )
		{
			this.context.AddParameter( "gsi", gsi );
			return this;
		}
	}

	internal class AgentDistributorsPhase : IAgentDistributorsConfigurationPhase, IHideObjectMembers, IInternalDistributorsConfigurationPhase
	{
		private readonly ConfigurationBuilder.ConfigurationData context;

		internal AgentDistributorsPhase( ConfigurationBuilder.ConfigurationData context )
		{
			this.context = context;
		}

		IAgentEmbeddedLicensesConfigurationPhase IAgentDistributorsConfigurationPhase.DisableDistributor()
		{
			return ( ( IInternalDistributorsConfigurationPhase )this ).DisableDistributors();
		}

		/// <summary>
		/// Records "dc" as true and returns this object typed as the public distributors phase. A
		/// second call throws on the repeated key.
		/// </summary>
		IAgentDistributorsConfigurationPhase IInternalDistributorsConfigurationPhase.DisableCheckout()
		{
			this.context.AddParameter( "dc", true );
			return this;
		}

		/// <summary>
		/// Records the distributor id and the "gu" selector together and returns this, so
		/// WithNamedUser or DisableDistributors can follow on the same data.
		/// </summary>
		IInternalDistributorsConfigurationPhase IInternalDistributorsConfigurationPhase.WithDistributorBaseUri( Func<Uri> selectBaseUri )
		{
			this.context.AddId( new Guid( "2B5AD4A252B84CBA9A06F1FFA3542C44" ) );
			this.context.AddParameter( "gu", selectBaseUri );
			return this;
		}

		IAgentEmbeddedLicensesConfigurationPhase IInternalDistributorsConfigurationPhase.WithNamedUser( Func<string> namedUserDiscovery )
		{
			this.context.AddParameter( "nu", namedUserDiscovery );
			return this.ToEmbeddedLicensesPhase();
		}

		IAgentEmbeddedLicensesConfigurationPhase IInternalDistributorsConfigurationPhase.DisableDistributors()
		{
			return this.ToEmbeddedLicensesPhase();
		}

		private AgentEmbeddedLicensesPhase ToEmbeddedLicensesPhase()
		{
			return new AgentEmbeddedLicensesPhase( this.context );
		}
	}

	private class AgentEmbeddedLicensesPhase : IAgentEmbeddedLicensesConfigurationPhase, IHideObjectMembers
	{
		private readonly ConfigurationBuilder.ConfigurationData context;

		internal AgentEmbeddedLicensesPhase( ConfigurationBuilder.ConfigurationData context )
		{
			this.context = context;
		}

		/// <summary>
		/// Records nothing, so the absence of the "DisableEmbeddedLicenses" key is what separates
		/// this choice from DisableEmbeddedLicenses.
		/// </summary>
		IAgentCompletedConfigurationPhase IAgentEmbeddedLicensesConfigurationPhase.WithEmbeddedLicensesAutoDetected()
		{
			return Complete();
		}

		IAgentCompletedConfigurationPhase IAgentEmbeddedLicensesConfigurationPhase.DisableEmbeddedLicenses()
		{
			this.context.AddParameter( "DisableEmbeddedLicenses", true );

			return Complete();
		}

		private static AgentCompletedPhase Complete()
		{
			return new AgentCompletedPhase();
		}
	}

	/// <summary>
	/// Carries no data. An instance only marks that a recipe ran through to the end.
	/// </summary>
	private class AgentCompletedPhase : IAgentCompletedConfigurationPhase, IHideObjectMembers
	{
	}
}
