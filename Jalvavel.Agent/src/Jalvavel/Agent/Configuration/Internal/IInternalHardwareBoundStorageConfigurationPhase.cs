/*
 * Internal counterpart of the hardware-bound step: takes a root path plus an action given a
 * DirectoryInfo, then continues at the public external-storage step.
 */
using System;
using System.IO;

namespace Jalvavel.Agent.Configuration.Internal
{
    public interface IInternalHardwareBoundStorageConfigurationPhase
    {
        IAgentExternalStorageConfigurationPhase WithHardwareBoundStorage(string rootPath, Action<DirectoryInfo> initialize);
    }
}
