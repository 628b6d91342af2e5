/*
 * Records activation settings into an existing product ConfigurationData by walking a recipe
 * through a fixed phase chain: tagging, transmission, device label, then completion. The
 * transmission step runs its own nested recipe over the same data: retry policy, base URI or
 * scheme policy, per-attempt hook, proxy policy, then completion. Each step stores one delegate
 * under its own key and returns the next phase, and the completed phases carry no data. Keys are
 * accepted once, so running activation configuration twice on the same data throws
 * InvalidOperationException at the first repeated key, "at".
 */
using System;
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal;

internal static class ProductActivationConfigurator
{
	public static void ConfigureActivation(
		ConfigurationBuilder.ConfigurationData that
	,	Func<IProductActivationCommenceConfigurationPhase, IProductActivationCompletedConfigurationPhase> recipe
	)
	{
		// Unlike BuildConfiguration, this creates no data object. The settings join whatever the
		// caller already recorded, and the returned completed phase is dropped.
		recipe.Invoke( new ActivationCommencePhase( that ) );
	}

	internal class ActivationCommencePhase : IProductActivationCommenceConfigurationPhase, IHideObjectMembers
	{
		readonly ConfigurationBuilder.ConfigurationData data;

		public ActivationCommencePhase( ConfigurationBuilder.ConfigurationData data )
		{
			this.data = data;
		}

		IProductActivationTransmissionConfigurationPhase IProductActivationCommenceConfigurationPhase.WithTagging( Action<IActivationTaggingContext> generate )
		{
			// There is no null check here: a null delegate is stored under "at" as is, because
			// AddParameter accepts null values.
			Action<IActivationTaggingContext> recipe = generate;
			data.AddParameter( "at", recipe );
			return new TransmissionPhase( this.data );
		}

		internal class TransmissionPhase : IProductActivationTransmissionConfigurationPhase, IHideObjectMembers
		{
			readonly ConfigurationBuilder.ConfigurationData data;

			public TransmissionPhase( ConfigurationBuilder.ConfigurationData data )
			{
				this.data = data;
			}

			IProductActivationDeviceLabelConfigurationPhase IProductActivationTransmissionConfigurationPhase.WithTransmission( Func<IProductActivationTransmissionCommenceConfigurationPhase, IProductActivationTransmissionCompletedConfigurationPhase> configureActivationTranmission )
			{
				// The nested recipe finishes before the device label phase is returned, so its
				// retry, endpoint, hook and proxy entries are already recorded when this method
				// returns.
				TransmissionConfigurer.ConfigureTransmission( this.data, configureActivationTranmission );
				return new DeviceLabelPhase( this.data );
			}

			internal static class TransmissionConfigurer
			{
				public static void ConfigureTransmission( ConfigurationBuilder.ConfigurationData data, Func<IProductActivationTransmissionCommenceConfigurationPhase, IProductActivationTransmissionCompletedConfigurationPhase> recipe )
				{
					recipe.Invoke(
						new TransmissionCommencePhase( data )
					);
				}

				private class TransmissionCommencePhase : IProductActivationTransmissionCommenceConfigurationPhase, IHideObjectMembers
				{
					private readonly ConfigurationBuilder.ConfigurationData context;

					public TransmissionCommencePhase( ConfigurationBuilder.ConfigurationData context )
					{
						this.context = context;
					}

					/// <summary>
					/// Rejects a null policy before anything is stored, so a failed call leaves the
					/// data unchanged.
					/// </summary>
					IProductActivationTransmissionEndpointConfigurationPhase IProductActivationTransmissionCommenceConfigurationPhase.WithRetryPolicy( Func<Exception, int, bool> shouldRetry )
					{
						if ( shouldRetry == null )
						{
							throw new ArgumentNullException( "shouldRetry" );
						}
						else
						{
							this.context.AddParameter( "rp", shouldRetry );
							return new TransmissionEndpointPhase( this.context );
						}
					}
				}

				internal class TransmissionEndpointPhase : IProductActivationTransmissionEndpointConfigurationPhase, IHideObjectMembers
				{
					private readonly ConfigurationBuilder.ConfigurationData context;

					public TransmissionEndpointPhase( ConfigurationBuilder.ConfigurationData context )
					{
						this.context = context;
					}

					/// <summary>
					/// Internal and reached through the WithBaseUriPolicy extension.
					/// SetSchemePolicy is the alternative, and either one moves to the hooks phase.
					/// </summary>
					internal IProductActivationTransmissionHooksConfigurationPhase SetBaseUri( Func<int, Uri> uriPolicy )
					{
						if ( uriPolicy == null )
						{
							throw new ArgumentNullException( "uriPolicy" );
						}
						else
						{
							this.context.AddParameter( "up", uriPolicy );
							return new TransmissionHooksPhase( this.context );
						}
					}

					internal IProductActivationTransmissionHooksConfigurationPhase SetSchemePolicy( Func<int, string> schemePolicy )
					{
						if ( schemePolicy == null )
						{
							throw new ArgumentNullException( "schemePolicy" );
						}
						else
						{
							this.context.AddParameter( "sp", schemePolicy );
							return new TransmissionHooksPhase( this.context );
						}
					}

					private class TransmissionHooksPhase : IProductActivationTransmissionHooksConfigurationPhase, IHideObjectMembers
					{
						private readonly ConfigurationBuilder.ConfigurationData data;

						public TransmissionHooksPhase( ConfigurationBuilder.ConfigurationData data )
						{
							this.data = data;
						}

						/// <summary>
						/// Stores the hook under "be". The returned proxy phase is nested under
						/// ActivationCommencePhase but shares the same data.
						/// </summary>
						IProductActivationTransmissionProxyConfigurationPhase IProductActivationTransmissionHooksConfigurationPhase.BeforeEachAttempt( Action<IActivationAttemptContext> beforeEachAttemptAction )
						{
							if ( beforeEachAttemptAction == null )
							{
								throw new ArgumentNullException( "beforeEachAttemptAction" );
							}
							else
							{
								this.data.AddParameter( "be", beforeEachAttemptAction );
								return new TransmissionProxyPhase( this.data );
							}
						}
					}
				}
			}
		}

		internal class TransmissionProxyPhase : IProductActivationTransmissionProxyConfigurationPhase, IHideObjectMembers
		{
			private readonly ConfigurationBuilder.ConfigurationData data;

			public TransmissionProxyPhase( ConfigurationBuilder.ConfigurationData data )
			{
				this.data = data;
			}

			/// <summary>
			/// After "pp" is stored, the tail phase holds no data, so its CompleteWithDefaults adds
			/// nothing further to the configuration.
			/// </summary>
			IProductActivationTransmissionConfigurationPhaseTail IProductActivationTransmissionProxyConfigurationPhase.WithProxyConfigurationPolicy( Func<Uri, System.Net.IWebProxy> applyProxyConfigurationPolicy )
			{
				if ( applyProxyConfigurationPolicy == null )
				{
					throw new ArgumentNullException( "applyProxyConfigurationPolicy" );
				}
				else
				{
					this.data.AddParameter( "pp", applyProxyConfigurationPolicy );
					return new TransmissionTailPhase();
				}
			}

			private class TransmissionTailPhase : IProductActivationTransmissionConfigurationPhaseTail, IHideObjectMembers
			{
				IProductActivationTransmissionCompletedConfigurationPhase IProductActivationTransmissionConfigurationPhaseTail.CompleteWithDefaults()
				{
					return new TransmissionCompletedPhase();
				}

				private class TransmissionCompletedPhase : IProductActivationTransmissionCompletedConfigurationPhase, IHideObjectMembers
				{
				}
			}
		}

		internal class DeviceLabelPhase : IProductActivationDeviceLabelConfigurationPhase, IHideObjectMembers
		{
			private readonly ConfigurationBuilder.ConfigurationData context;

			public DeviceLabelPhase( ConfigurationBuilder.ConfigurationData context )
			{
				this.context = context;
			}

			/// <summary>
			/// Stores the customization under "ad" without a null check. The tail phase it returns
			/// records nothing, and that tail's CompleteWithDefaults returns the completed phase
			/// that ends the activation recipe.
			/// </summary>
			IProductActivationDeviceLabelTailConfigurationPhase IProductActivationDeviceLabelConfigurationPhase.WithDeviceLabelPolicy( Action<IActivationDeviceLabelContext> applyDeviceLabelCustomization )
			{
				this.context.AddParameter( "ad", applyDeviceLabelCustomization );
				return new DeviceLabelTailPhase();
			}

			private class DeviceLabelTailPhase : IProductActivationDeviceLabelTailConfigurationPhase, IHideObjectMembers
			{
				IProductActivationCompletedConfigurationPhase IProductActivationDeviceLabelTailConfigurationPhase.CompleteWithDefaults()
				{
					return new CompletedPhase();
				}

				private class CompletedPhase : IProductActivationCompletedConfigurationPhase, IHideObjectMembers
				{
				}
			}
		}
	}
}
