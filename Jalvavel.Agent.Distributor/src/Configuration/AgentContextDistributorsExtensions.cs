/*
 * Obtains an IDistributorsContext by casting the agent context to IExtensionServiceResolver and
 * resolving the service registered under the "Distributor" key.
 */
using Jalvavel.Agent.Distributor;
using Jalvavel.Agent.Internal.Contexts;

namespace Jalvavel.Agent.Configuration
{
    public static class AgentContextDistributorsExtensions
    {
        public static IDistributorsContext CreateDistributorsContext(this IAgentContext that)
        {
            var r = ((IExtensionServiceResolver)that).Resolve<IDistributorsContext>("Distributor");

            return r;
        }
    }
}
