/*
 * Proxy step: the policy maps a target Uri to an IWebProxy, after which the transmission tail
 * follows.
 */
using System;
using System.Net;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationTransmissionProxyConfigurationPhase : IHideObjectMembers
    {
        IProductActivationTransmissionConfigurationPhaseTail WithProxyConfigurationPolicy(Func<Uri, IWebProxy> applyProxyConfigurationPolicy);
    }
}
