using System;
using System.Collections.Generic;
using System.ServiceModel;
using Norrovo.Distributor.Contracts.Client.Allocation.Checkout;

namespace Norrovo.Distributor.Contracts.Client.LicenseEnumeration
{
    /// <summary>
    /// Lists the pools a licence may draw from and acquires features from them.
    /// </summary>
    [ServiceContract]
    public interface IAcquireFeatures
    {
        [OperationContract]
        PoolAvailability[] Acquirable(IDictionary<string, byte[]> credentials);

        [OperationContract]
        byte[] Acquire(IDictionary<string, byte[]> credentials, DateTime time, string[] features);
    }
}
