/*
 * Ends product configuration by producing its completed phase.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product
{
    public interface IProductConfigurationPhaseTail : IHideObjectMembers
    {
        IProductCompletedConfigurationPhase CompleteWithDefaults();
    }
}
