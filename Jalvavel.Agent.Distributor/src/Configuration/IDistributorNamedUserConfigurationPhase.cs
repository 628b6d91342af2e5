/*
 * Step after discovery: either supply a function returning the named user, or complete straight
 * away without one.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IDistributorNamedUserConfigurationPhase : /*hide framework members*/IHideObjectMembers
    {
        IDistributorConfigurationPhaseTail WithNamedUser(Func<string> namedUser);

        IDistributorCompletedConfigurationPhase CompleteWithDefaults();
    }
}
