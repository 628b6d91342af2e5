using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product
{
    /// <summary>
    /// Marks the end of the product configuration chain.
    /// </summary>
    public interface IProductCompletedConfigurationPhase : IHideObjectMembers
    {
    }
}
