/*
 * Removable-storage step: either supply a function producing a sequence of strings for discovery,
 * or disable it; both choices lead to the internal challenge step.
 */
using System;
using System.Collections.Generic;

namespace Jalvavel.Agent.Configuration.Internal
{
    public interface IInternalRemovableConfigurationPhase
    {
        IInternalChallengeConfigurationPhase WithDiscovery(Func<IEnumerable<string>> discover);
        IInternalChallengeConfigurationPhase DisableRemovableStorage();
    }
}
