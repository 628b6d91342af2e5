using System;
using System.Reflection;
using Jalvavel.Agent.Internal.Contexts;

namespace Jalvavel.Agent.Configuration {
    /// <summary>
    ///     Use this factory API to construct an instance of IAgentContext.
    /// </summary>
    public static class AgentContext {
        /// <summary>
        ///     Produces an IAgentContext for the appropriate permutation identifier given, detecting the correct VendorName as
        ///     per the Sp.Agent runtime.
        /// </summary>
        /// <param name="permutationId">The PermutationId you want to get an IAgentContext for.</param>
        /// <returns>The IAgentContext.</returns>
        public static IAgentContext For(string permutationId) {
            // This null check is repeated in the overload below, so callers of either overload get
            // the same exception.
            if (permutationId == null) throw new ArgumentNullException("permutationId");
            return For(permutationId, null);
        }

        /// <summary>
        ///     Produces an IAgentContext for the appropriate permutation identifier given, detecting the correct VendorName as
        ///     per the Sp.Agent runtime.
        /// </summary>
        /// <param name="permutationId">The PermutationId you want to get an IAgentContext for.</param>
        /// <param name="associatedAssembly">
        ///     The associated assembly (if you want to override what is given by the
        ///     IAgentContext.PrepareConfigure hook).
        /// </param>
        /// <returns>The IAgentContext.</returns>
        public static IAgentContext For(string permutationId, Assembly associatedAssembly) {
            if (permutationId == null) throw new ArgumentNullException("permutationId");
            // Nothing is created at this point; the returned host resolves the shared
            // per-permutation entry lazily on first use.
            return AgentContextHost.Create(AgentContextsInternal.Instance, permutationId, associatedAssembly);
        }
    }
}
