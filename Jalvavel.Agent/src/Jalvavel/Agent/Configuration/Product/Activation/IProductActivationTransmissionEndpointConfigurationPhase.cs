using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    /// <summary>
    /// Marks the point of the activation transmission chain where the endpoint is set.
    /// </summary>
    public interface IProductActivationTransmissionEndpointConfigurationPhase : IHideObjectMembers
    {
    }
}
