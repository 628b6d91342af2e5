using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    /// <summary>
    /// Marks the end of the distributors configuration chain.
    /// </summary>
    public interface IDistributorCompletedConfigurationPhase : IHideObjectMembers
    {
    }
}
