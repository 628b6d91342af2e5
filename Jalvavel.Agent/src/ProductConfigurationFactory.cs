/*
 * Turns a product configuration delegate into IProductData by passing it a chain of adapter phases
 * that all write to one ConfigurationData bag supplied by ConfigurationBuilder. The chain runs
 * Commence, Activation, Customize, Tail and then the completed phase; only Customize records
 * settings, and the later phases carry no state.
 */
using System;
using Jalvavel.Agent.Configuration.Product;
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal;

internal static class ProductConfigurationFactory {
    public static IProductData ToProductConfiguration(Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase> configureProduct) {
        return ConfigurationBuilder.BuildConfiguration(cfgBag => configureProduct(new CommenceAdapter(cfgBag)));
    }

    private class CommenceAdapter : IProductCommenceConfigurationPhase, IHideObjectMembers {
        private readonly ConfigurationBuilder.ConfigurationData _bag;

        public CommenceAdapter(ConfigurationBuilder.ConfigurationData bag) {
            _bag = bag;
        }

        /// <summary>
        /// Returns a new adapter on each read, all over the same bag, so reading Activation twice
        /// does not lose settings.
        /// </summary>
        IProductActivationConfigurationPhase IProductCommenceConfigurationPhase.Activation {
            get { return new ActivationPhaseAdapter(_bag); }
        }

        /// <summary>
        /// The explicit implementation exposes the runtime type through IHideObjectMembers.
        /// </summary>
        Type IHideObjectMembers.GetType() {
            return GetType();
        }

        private class ActivationPhaseAdapter : IProductActivationConfigurationPhase, IHideObjectMembers {
            private readonly ConfigurationBuilder.ConfigurationData _bag;

            public ActivationPhaseAdapter(ConfigurationBuilder.ConfigurationData bag) {
                _bag = bag;
            }

            IProductConfigurationPhaseTail IProductActivationConfigurationPhase.Customize(
                Func<IProductActivationCommenceConfigurationPhase, IProductActivationCompletedConfigurationPhase> configureActivation) {
                // The only step that writes to the bag; the returned tail is stateless.
                ProductActivationConfigurator.ConfigureActivation(_bag, configureActivation);
                return new TailPhase();
            }

            Type IHideObjectMembers.GetType() {
                return GetType();
            }

            private class TailPhase : IProductConfigurationPhaseTail, IHideObjectMembers {
                /// <summary>
                /// Adds nothing to the bag; the returned phase only marks that configuration is
                /// complete.
                /// </summary>
                public IProductCompletedConfigurationPhase CompleteWithDefaults() {
                    return new CompletedPhase();
                }

                Type IHideObjectMembers.GetType() {
                    return GetType();
                }

                private class CompletedPhase : IProductCompletedConfigurationPhase, IHideObjectMembers {
                    Type IHideObjectMembers.GetType() {
                        return GetType();
                    }
                }
            }
        }
    }
}
