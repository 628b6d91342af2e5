/*
 * Registers an action that receives an IActivationAttemptContext for each attempt, then moves on
 * to the proxy step.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationTransmissionHooksConfigurationPhase : IHideObjectMembers
    {
        IProductActivationTransmissionProxyConfigurationPhase BeforeEachAttempt(Action<IActivationAttemptContext> beforeEachAttemptAction);
    }
}
