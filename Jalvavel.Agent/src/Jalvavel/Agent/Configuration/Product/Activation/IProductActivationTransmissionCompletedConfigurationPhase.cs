using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    /// <summary>
    /// Marks the end of the activation transmission configuration chain.
    /// </summary>
    public interface IProductActivationTransmissionCompletedConfigurationPhase : IHideObjectMembers
    {
    }
}
