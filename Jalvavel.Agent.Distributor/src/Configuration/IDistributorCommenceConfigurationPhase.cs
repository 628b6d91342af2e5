/*
 * First distributor configuration step: it takes a function yielding the distributor base Uri,
 * then moves on to named-user setup.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IDistributorCommenceConfigurationPhase : /*hide framework members*/IHideObjectMembers
    {
        IDistributorNamedUserConfigurationPhase WithDiscovery(Func<Uri> discover);
    }
}
