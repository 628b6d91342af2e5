/*
 * Lets callers set the activation endpoint through the public endpoint phase by casting it to the
 * configurator's TransmissionEndpointPhase and calling its setter. Either setter leads to the
 * hooks phase.
 */
using System;
using Jalvavel.Agent.Configuration.Product.Activation;

namespace Jalvavel.Agent.Configuration.Product.Activation.Internal
{
	/// <summary>
	/// Extension methods.
	/// </summary>
	public static class ProductActivationTransmissionEndpointInternalExtensions
	{
		public static IProductActivationTransmissionHooksConfigurationPhase WithBaseUriPolicy( this IProductActivationTransmissionEndpointConfigurationPhase that, Func<int, Uri> uriPolicy )
		{
			// The policy is checked before the receiver, so when both are null the exception names
			// the policy. The endpoint phase checks the policy again before storing it under "up".
			if ( uriPolicy == null )
			{
				throw new ArgumentNullException( "uriPolicy" );
			}
			else if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}
			else
			{
				return Endpoint( that ).SetBaseUri( uriPolicy );
			}
		}

		/// <summary>
		/// Stores the policy under "sp" instead, so choosing this method or WithBaseUriPolicy
		/// records a different key.
		/// </summary>
		public static IProductActivationTransmissionHooksConfigurationPhase WithSchemePolicy( this IProductActivationTransmissionEndpointConfigurationPhase that, Func<int, string> schemePolicy )
		{
			if ( schemePolicy == null )
			{
				throw new ArgumentNullException( "schemePolicy" );
			}
			else if ( that == null )
			{
				throw new ArgumentNullException( "that" );
			}
			else
			{
				return Endpoint( that ).SetSchemePolicy( schemePolicy );
			}
		}

		private static ProductActivationConfigurator.ActivationCommencePhase.TransmissionPhase.TransmissionConfigurer.TransmissionEndpointPhase Endpoint( IProductActivationTransmissionEndpointConfigurationPhase that )
		{
			return ( ProductActivationConfigurator.ActivationCommencePhase.TransmissionPhase.TransmissionConfigurer.TransmissionEndpointPhase )that;
		}
	}
}
