/*
 * Branching step: disabling external storage jumps straight to embedded licenses, while disabling
 * only removable storage passes through the cloud and distributor steps first.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IAgentExternalStorageConfigurationPhase : IHideObjectMembers
    {

        IAgentEmbeddedLicensesConfigurationPhase DisableExternalStorage();
        IAgentCloudStorageConfigurationPhase DisableRemovableStorage();
    }
}
