using System;
using Jalvavel.Agent.Configuration.Product;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    /// <summary>
    /// Root handle for the agent. Configure must receive a composer that runs the chain all the way
    /// to a completed phase.
    /// </summary>
    public interface IAgentContext : IHideObjectMembers
    {

        /// <summary>
        /// The composer's return type forces every chain to end in a completed phase; a partly
        /// built chain does not compile.
        /// </summary>
        void Configure(Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase> composer);
        string PermutationId { get; }
        string VendorName { get; }


        /// <summary>
        ///   Fetch a handle onto a product by name and version.
        ///   Subsequent calls to ProductContextFor should be avoided because:
        ///   - The underlying context is allocated (and pinned) for the life of the host process.
        ///   - Any configuration code in the ProductContext initializers will observe quadratic behaviour.
        /// 
        ///   * Advice: Use System.Lazy&lt;IProductContext&gt;.
        /// </summary>
        IProductContext ProductContextFor(string productName, string productVersion);

    }
}
