/*
 * First step of activation customization; its only way forward is supplying a tagging action,
 * which leads to the transmission step.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationCommenceConfigurationPhase : IHideObjectMembers
    {
        IProductActivationTransmissionConfigurationPhase WithTagging(Action<IActivationTaggingContext> applyTagsUsingState);
    }
}
