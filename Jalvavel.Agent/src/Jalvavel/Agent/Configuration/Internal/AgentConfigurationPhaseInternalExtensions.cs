/*
 * Exposes the internal agent configuration steps as extension methods on the public phase
 * interfaces. Each method checks its receiver for null, casts it to the matching AgentConfigurator
 * phase class and calls that class's step, so a phase object from any other implementation fails
 * with InvalidCastException. NextPhase moves one phase on without recording anything.
 * InternalCompleteWithDefaults chains the disable paths down to a later phase, where that phase's
 * own completion method takes over.
 */
using System;
using Guid = System.Guid;
using Jalvavel.Agent.Configuration.Internal;

namespace Jalvavel.Agent.Configuration.Internal
{
	/// <summary>
	/// A contract for IAgentCommence*.
	/// </summary>
	public static class AgentCommenceConfigurationPhaseInternalExtensions
	{
		public static IAgentHardwareBoundStorageConfigurationPhase NextPhase( this IAgentCommenceConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			// Records nothing. It returns the hardware-bound phase so that its own extensions,
			// such as AsInternalHardwareBoundPhase, can be used.
			return that.Internal().NextHardwareBoundPhase();
		}

		public static IAgentCompletedConfigurationPhase InternalCompleteWithDefaults( this IAgentCommenceConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			// Completion is delegated phase by phase: commence passes to hardware-bound, whose
			// defaults disable hardware-bound and external storage and then hand over to the
			// embedded licenses phase.
			return that.NextPhase().InternalCompleteWithDefaults();
		}

		public static IAgentCommenceConfigurationPhase WithStoreTypeId( this IAgentCommenceConfigurationPhase that, Guid storeTypeId )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			// The new commence wrapper shares the data, so chained calls keep writing to the same
			// configuration. A repeated Guid throws InvalidOperationException.
			return that.Internal().AddStoreTypeId( storeTypeId );
		}

		public static IAgentCommenceConfigurationPhase WithCoreParameter( this IAgentCommenceConfigurationPhase that, string name, object value )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.Internal().AddCoreParameter( name, value );
		}

		private static AgentConfigurator.AgentCommencePhase Internal( this IAgentCommenceConfigurationPhase that )
		{
			return ( AgentConfigurator.AgentCommencePhase )that;
		}
	}

	/// <summary>
	/// A contract for associating storage configurations with an agent context.
	/// </summary>
	public static class AgentHardwareBoundStorageConfigurationPhaseInternalExtensions
	{
		public static IAgentExternalStorageConfigurationPhase NextPhase( this IAgentHardwareBoundStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.Internal().ToExternalStoragePhase();
		}

		public static IAgentCompletedConfigurationPhase InternalCompleteWithDefaults( this IAgentHardwareBoundStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.DisableHardwareBoundStorage().DisableExternalStorage().InternalCompleteWithDefaults();
		}

		public static IAgentHardwareBoundStorageConfigurationPhase WithCoreParameter( this IAgentHardwareBoundStorageConfigurationPhase that, string name, object value )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.Internal().AddHardwareParameter( name, value );
		}

		/// <summary>
		/// The concrete phase also implements IInternalHardwareBoundStorageConfigurationPhase, so
		/// the cast result is returned directly, which exposes WithHardwareBoundStorage.
		/// </summary>
		public static Internal.IInternalHardwareBoundStorageConfigurationPhase AsInternalHardwareBoundPhase( this IAgentHardwareBoundStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.Internal();
		}

		private static AgentConfigurator.AgentHardwareBoundStoragePhase Internal( this IAgentHardwareBoundStorageConfigurationPhase that )
		{
			return ( AgentConfigurator.AgentHardwareBoundStoragePhase )that;
		}
	}

	/// <summary>
	/// A contract for associating storage configurations with an agent context.
	/// </summary>
	public static class AgentExternalStorageConfigurationPhaseInternalExtensions
	{
		public static IInternalCloudStorageConfigurationPhase NextPhase( this IAgentExternalStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			// Returns the cloud storage phase as its internal interface. This skips the removable
			// and challenge steps and records none of their options.
			return that.Internal().ToCloudStoragePhase();
		}

		public static IAgentCompletedConfigurationPhase InternalCompleteWithDefaults( this IAgentExternalStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.DisableExternalStorage().InternalCompleteWithDefaults();
		}

		/// <summary>
		/// Returns the concrete external phase typed as the internal removable phase, from which
		/// WithDiscovery or DisableRemovableStorage lead on to the challenge step.
		/// </summary>
		public static IInternalRemovableConfigurationPhase AsInternalRemovablePhase( this IAgentExternalStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.Internal();
		}

		private static AgentConfigurator.AgentExternalStoragePhase Internal( this IAgentExternalStorageConfigurationPhase that )
		{
			return ( AgentConfigurator.AgentExternalStoragePhase )that;
		}
	}

	public static class AgentInternalCloudStoargeConfigurationInternalExtensions
	{
		public static IInternalDistributorsConfigurationPhase NextPhase( this IInternalCloudStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return that.Internal().ToDistributorsPhase();
		}

		/// <summary>
		/// Complete this configuration phase with defaults
		/// </summary>
		public static IAgentCompletedConfigurationPhase InternalCompleteWithDefaults( this IAgentCloudStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			// DisableCloudStorage records nothing and returns the distributors phase, whose
			// CompleteWithDefaults is called next.
			return that.DisableCloudStorage().CompleteWithDefaults();
		}

		private static AgentConfigurator.AgentCloudStoragePhase Internal( this IInternalCloudStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			return (AgentConfigurator.AgentCloudStoragePhase)that;
		}

		public static IInternalCloudStorageConfigurationPhase AsInternalCloudStoragePhase( this IAgentCloudStorageConfigurationPhase that )
		{
			if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}

			// Goes through the internal interface so that the private Internal helper, which takes
			// that type, can do the concrete cast. A public phase from another implementation
			// fails at the first cast.
			IInternalCloudStorageConfigurationPhase t = ( IInternalCloudStorageConfigurationPhase )that;
			return t.Internal();
		}
	}
}
