/*
 * Internal cloud step: WithAzureStorage and WithCustomId both return this same phase, so they can
 * be chained any number of times before WithCloudStore moves on to the internal distributors step.
 */
using System;

namespace Jalvavel.Agent.Configuration.Internal
{
    public interface IInternalCloudStorageConfigurationPhase
    {


        IInternalDistributorsConfigurationPhase WithCloudStore();
        IInternalCloudStorageConfigurationPhase WithAzureStorage(Func<Tuple<object, string>> azureBlobStorageConfiguration);
        IInternalCloudStorageConfigurationPhase WithCustomId(Func<string> generateStoreId);
    }
}
