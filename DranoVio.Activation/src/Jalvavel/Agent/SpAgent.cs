namespace Jalvavel.Agent
{
    using System;
    using System.IO;
    using global::Jalvavel.Agent.Configuration;
    using global::Jalvavel.Agent.Distributor;
    using global::Jalvavel.Agent.Distributor.AppSettingsHelpers;

    /// <summary>
    /// The dock's entry to the licensing agent: its product, the network licence server (distributor)
    /// and the agent's configuration. Each context is built once, on first use.
    /// </summary>
    internal static partial class SpAgent
    {
        private static readonly Lazy<IProductContext> _lazyProductContext = new Lazy<IProductContext>(() => Configuration.AgentContext.ProductContextFor(SpProduct.Name, SpProduct.Version));
        private static readonly Lazy<IDistributedContext> _lazyDistributedContext = new Lazy<IDistributedContext>(() => Product.CreateDistributedContext());
        private static readonly Lazy<IDistributorsContext> _lazyDistributorsContext = new Lazy<IDistributorsContext>(() => Configuration.AgentContext.CreateDistributorsContext());

        public static IProductContext Product => _lazyProductContext.Value;

        /// <summary>
        /// The licences the product holds from the network licence server.
        /// </summary>
        public static IDistributedContext Distributed => _lazyDistributedContext.Value;

        /// <summary>
        /// Questions to a network licence server at a given address.
        /// </summary>
        public static IDistributorsContext Distributors => _lazyDistributorsContext.Value;

        internal static class Configuration
        {
            private static readonly Lazy<IAgentContext> _lazyAgentContext = new Lazy<IAgentContext>(GenerateAgentContext);

            public static IAgentContext AgentContext => _lazyAgentContext.Value;

            /// <summary>
            /// The network licence server's address from the dock's configuration file; null when none is set.
            /// </summary>
            public static Uri DistributorBaseUri => new SpAgentDistributorAppSettings(SpAgentDistributorAppSettings.OpenConfiguration()).BaseUri;

            /// <summary>
            /// Throws when the licence store is not usable.
            /// </summary>
            public static void VerifyStoresInitialized()
            {
                Product.Stores.Initialization().Verify();
            }

            /// <summary>
            /// Licences are kept for the user under {LocalApplicationData}\{vendor}\{product}; the
            /// distributor's address is read on each use, so a saved change applies at once.
            /// </summary>
            private static IAgentContext GenerateAgentContext()
            {
                var assembly = typeof(SpAgent).Assembly;
                var context = global::Jalvavel.Agent.Configuration.AgentContext.For(Permutation205Cf.Identifiers.ShortCode, assembly.GlobalAssemblyCache ? null : assembly);
                string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), SpProduct.Vendor);
                context.Configure(x => x
                    .WithSingleUserStore(root, SpProduct.Name)
                    .DisableHardwareBoundStorage()
                    .DisableRemovableStorage()
                    .DisableCloudStorage()
                    .WithDistributor(d => d.WithDiscovery(() => DistributorBaseUri).CompleteWithDefaults())
                    .CompleteWithDefaults());
                return context;
            }
        }
    }
}
