using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Norrovo.Distributor.Contracts.Client.Allocation
{
    /// <summary>
    /// Uses, renews and relinquishes a licence allocation.
    /// </summary>
    [ServiceContract]
    public interface IBatchAllocation
    {
        [OperationContract]
        byte[] Use(IDictionary<string, byte[]> credentials, DateTime time, FeatureId feature);

        [OperationContract]
        byte[] Renew(IDictionary<string, byte[]> credentials, DateTime time);

        [OperationContract]
        void Relinquish(IDictionary<string, byte[]> credentials);
    }

    /// <summary>
    /// Fetches a product's configuration from the distributor.
    /// </summary>
    [ServiceContract]
    public interface IBatchProductConfiguration
    {
        [OperationContract]
        byte[] FetchProductConfiguration(ProductId productId);
    }
}
