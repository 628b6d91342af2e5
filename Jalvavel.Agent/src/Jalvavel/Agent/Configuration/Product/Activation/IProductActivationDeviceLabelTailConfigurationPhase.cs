/*
 * Last link after the device-label policy, yielding the completed activation phase that the
 * Customize composer returns.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationDeviceLabelTailConfigurationPhase : IHideObjectMembers
    {
        IProductActivationCompletedConfigurationPhase CompleteWithDefaults();
    }
}
