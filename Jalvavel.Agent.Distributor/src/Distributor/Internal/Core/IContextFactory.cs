/*
 * Creates a distributed context from a product context and a vendor name.
 */
namespace Jalvavel.Agent.Distributor.Internal.Core
{
    public interface IContextFactory
    {
        IDistributedContext Create(IProductContext productContext, string vendorName);
    }
}
