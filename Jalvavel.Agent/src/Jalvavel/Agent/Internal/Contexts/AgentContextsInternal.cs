using System;
using System.Collections.Concurrent;
using System.Reflection;
using Jalvavel.Agent.Configuration;
using Jalvavel.Agent.Configuration.Internal;

namespace Jalvavel.Agent.Internal.Contexts {
    /// <summary>
    ///     Singleton class holding the set of IAgentContexts currently active.
    /// </summary>
    public sealed class AgentContextsInternal : IDisposable {
        /// <summary>
        /// Keys are permutation ids compared case-insensitively, so ids that differ only in case
        /// share one entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, IProductScope> _permutationEntries;

        private AgentContextsInternal() {
            // use 1 entry; only thread-safety until post-initialization.
            _permutationEntries = new ConcurrentDictionary<string, IProductScope>(1, 1, StringComparer.OrdinalIgnoreCase);
        }

        public static AgentContextsInternal Instance {
            get { return InstanceHolder.Instance; }
        }

        /// <summary>
        ///     Does the given permutation ID currently have a record?
        /// </summary>
        /// <param name="permutationId">The permutation ID to check.</param>
        /// <returns></returns>
        internal bool Contains(string permutationId) {
            return _permutationEntries.ContainsKey(permutationId);
        }

        /// <summary>
        ///     Fetch the context entry for the permutation ID given, automatically creating one if there is none.
        /// </summary>
        /// <param name="permutationId">The permutation ID to check.</param>
        /// <param name="associatedAssembly"></param>
        /// <returns></returns>
        internal IProductScope GetOrCreate(string permutationId, Assembly associatedAssembly) {
            // Under a race, GetOrAdd may run the factory more than once, but only one entry is
            // stored and returned. The surplus entry is not disposed.
            return _permutationEntries.GetOrAdd(permutationId, id => CreateDefaultEntry(id, associatedAssembly));
        }

        private static IProductScope CreateDefaultEntry(string id, Assembly associatedAssembly) {
            // Implicit use with no prior Configure gets a default configuration, and any later
            // Configure for this id then fails in Register.
            return CreateEntry(id, agentConfiguration => AgentCommenceConfigurationPhaseInternalExtensions.InternalCompleteWithDefaults(agentConfiguration), associatedAssembly);
        }

        /// <summary>
        ///     Add an entry for the given ID, composed with the given function
        /// </summary>
        /// <param name="id"></param>
        /// <param name="composer"></param>
        /// <param name="associatedAssembly"></param>
        /// <returns></returns>
        internal void Configure(string id, Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase> composer,
            Assembly associatedAssembly) {
            Register(id, CreateEntry(id, composer, associatedAssembly));
        }

        private static ExtensionHost CreateEntry(string id,
            Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase> composer, Assembly associatedAssembly) {
            return new ExtensionHost(id, associatedAssembly, AgentConfigurator.BuildAgentConfiguration(composer));
        }

        /// <summary>
        /// Only the first registration per id wins. A losing entry is disposed before the throw, so
        /// its services are not leaked.
        /// </summary>
        internal void Register(string id, IProductScope entry) {
            if (!_permutationEntries.TryAdd(id, entry)) {
                entry.Dispose(); // made redundant due to concurrency issues.

                throw new InvalidOperationException("Cannot re-Customize for id: " + id +
                    "; Please ensure you apply your customizations only once, at startup.");
            }
        }
        public void Dispose() {
            // The values are taken as a snapshot before Clear, so every entry removed here is
            // still disposed afterwards.
            var dispEntries = _permutationEntries.Values;

            _permutationEntries.Clear();

            foreach (var disposable in dispEntries) {
                disposable.Dispose();
            }
        }
        // Lazy-Init Holder Class
        private static class InstanceHolder {
            internal static readonly AgentContextsInternal Instance;

            static InstanceHolder() {
                Instance = new AgentContextsInternal();
            }
        }
    }
}
