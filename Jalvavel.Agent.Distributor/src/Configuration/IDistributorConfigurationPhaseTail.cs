/*
 * Final step of the distributor configuration chain, which ends it through CompleteWithDefaults.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IDistributorConfigurationPhaseTail : /*hide framework members*/IHideObjectMembers
    {
        IDistributorCompletedConfigurationPhase CompleteWithDefaults();
    }
}
