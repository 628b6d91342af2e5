/*
 * Closes the activation chain by producing the completed phase that the Customize composer must
 * return.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationConfigurationPhaseTail : IHideObjectMembers
    {
        IProductActivationCompletedConfigurationPhase CompleteWithDefaults();
    }
}
