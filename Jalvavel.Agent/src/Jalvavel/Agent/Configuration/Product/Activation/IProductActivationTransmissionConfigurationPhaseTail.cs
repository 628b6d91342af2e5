/*
 * Closes the nested transmission chain with the completed phase that the WithTransmission composer
 * must return.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationTransmissionConfigurationPhaseTail : IHideObjectMembers
    {
        IProductActivationTransmissionCompletedConfigurationPhase CompleteWithDefaults();
    }
}
