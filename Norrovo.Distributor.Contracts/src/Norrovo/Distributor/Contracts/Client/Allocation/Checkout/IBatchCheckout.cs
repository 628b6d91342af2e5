using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Norrovo.Distributor.Contracts.Client.Allocation.Checkout
{
    /// <summary>
    /// Checks a licence out of a pool for a time, checks it in, and lists what can be checked out.
    /// </summary>
    [ServiceContract]
    public interface IBatchCheckout
    {
        [OperationContract]
        byte[] Checkout(IDictionary<string, byte[]> credentials, PoolId poolId, DateTime from, TimeSpan duration);

        [OperationContract]
        void Checkin(IDictionary<string, byte[]> credentials);

        [OperationContract]
        PoolAvailability[] AvailableCheckouts(IDictionary<string, byte[]> credentials);
    }
}
