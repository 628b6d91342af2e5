/*
 * Entry for activation settings: Customize takes a composer that must walk from the activation
 * commence step to a completed phase, and returns the product chain's tail.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationConfigurationPhase : IHideObjectMembers
    {
        IProductConfigurationPhaseTail Customize(Func<IProductActivationCommenceConfigurationPhase, IProductActivationCompletedConfigurationPhase> composer);
    }
}
