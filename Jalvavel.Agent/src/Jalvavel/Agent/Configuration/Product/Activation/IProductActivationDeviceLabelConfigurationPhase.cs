/*
 * Device-label step reached after transmission; it registers an action over
 * IActivationDeviceLabelContext, after which only CompleteWithDefaults remains.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationDeviceLabelConfigurationPhase : IHideObjectMembers
    {
        IProductActivationDeviceLabelTailConfigurationPhase WithDeviceLabelPolicy(Action<IActivationDeviceLabelContext> applyDeviceLabelCustomization);
    }
}
