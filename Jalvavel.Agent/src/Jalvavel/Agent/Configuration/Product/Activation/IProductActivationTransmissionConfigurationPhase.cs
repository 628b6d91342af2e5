/*
 * WithTransmission takes a nested composer that must lead from the transmission commence step to a
 * completed transmission phase; the outer chain then moves on to the device-label step.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IProductActivationTransmissionConfigurationPhase : IHideObjectMembers
    {
        IProductActivationDeviceLabelConfigurationPhase WithTransmission(
            Func<IProductActivationTransmissionCommenceConfigurationPhase, IProductActivationTransmissionCompletedConfigurationPhase> composer);
    }
}
