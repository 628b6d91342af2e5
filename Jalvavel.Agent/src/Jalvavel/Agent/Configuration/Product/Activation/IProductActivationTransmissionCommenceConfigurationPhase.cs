/*
 * Opening transmission step: the retry predicate decides from the thrown exception and the count
 * of earlier attempts whether to try again; the endpoint step follows.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationTransmissionCommenceConfigurationPhase : IHideObjectMembers
    {
        IProductActivationTransmissionEndpointConfigurationPhase WithRetryPolicy(Func<Exception, int, bool> shouldRetryAfterExceptionWithPreviousAttempts);
    }
}
