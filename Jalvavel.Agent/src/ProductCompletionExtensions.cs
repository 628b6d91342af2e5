/*
 * Completes a product configuration's activation section with default choices after rejecting a
 * null phase, delegating the steps to the activation phase it exposes.
 */
using System;
using Jalvavel.Agent;
using Jalvavel.Agent.Configuration.Product;
using Jalvavel.Agent.Configuration.Product.Activation;

internal static class ProductCompletionExtensions
{
	public static IProductCompletedConfigurationPhase CompleteActivationWithDefaults( this IProductCommenceConfigurationPhase that )
	{
		if ( that == null )
		{
			throw new ArgumentNullException( "that" );
		}
		else
		{
			return that.Activation.Default().CompleteWithDefaults();
		}
	}
}
