/*
 * Internal step that either registers a handler taking a store and a byte array and returning
 * bytes, or disables challenge handling and rejoins the public cloud step.
 */
using System;
using Jalvavel.Agent.Storage;

namespace Jalvavel.Agent.Configuration.Internal
{
    public interface IInternalChallengeConfigurationPhase
    {
        IInternalCloudStorageConfigurationPhase WithChallengeHandler(Func<IStore, byte[], byte[]> handler);
        IAgentCloudStorageConfigurationPhase DisableChallengeHandling();
    }
}
