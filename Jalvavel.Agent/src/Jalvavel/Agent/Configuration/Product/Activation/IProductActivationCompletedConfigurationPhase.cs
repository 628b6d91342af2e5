using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    /// <summary>
    /// Marks the end of the product activation configuration chain.
    /// </summary>
    public interface IProductActivationCompletedConfigurationPhase : IHideObjectMembers
    {
    }
}
