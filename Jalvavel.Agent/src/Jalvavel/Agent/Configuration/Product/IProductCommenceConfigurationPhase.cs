/*
 * Entry of product configuration, exposing the activation sub-chain whose Customize call returns
 * the product tail.
 */
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product
{
    public interface IProductCommenceConfigurationPhase : IHideObjectMembers
    {
        IProductActivationConfigurationPhase Activation { get; }
    }
}
