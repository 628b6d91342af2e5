/*
 * Builds a distributed context for a product. The product context is cast to an extension
 * resolver, the vendor name is fetched from the "Core" permutation services, and the "Distributor"
 * context factory creates the context with that name.
 */
using Jalvavel.Agent.Distributor;
using Jalvavel.Agent.Distributor.Internal.Core;
using Jalvavel.Agent.Internal.Contexts;
using Jalvavel.Agent.Internal.CoreServices;

namespace Jalvavel.Agent.Configuration
{
    public static class ProductContextDistributedExtensions
    {
        public static IDistributedContext CreateDistributedContext(this IProductContext that)
        {
            var resolver = (IExtensionServiceResolver)that;

            var corePermutationServices = resolver.Resolve<ICorePermutationServices>("Core");
            var vendorName = corePermutationServices.FetchVendorName();

            var factory = resolver.Resolve<IContextFactory>("Distributor");

            return factory.Create(that, vendorName);
        }
    }
}
