using System.ServiceModel;

namespace Norrovo.Distributor.Contracts.Client.Diagnostics
{
    /// <summary>
    /// Names the vendor the distributor serves.
    /// </summary>
    [ServiceContract]
    public interface IVendorInformation
    {
        [OperationContract]
        string FormatVendorName();
    }

    /// <summary>
    /// Tells the distributor's service version.
    /// </summary>
    [ServiceContract]
    public interface IServiceVersion
    {
        [OperationContract]
        string ServiceVersion();
    }

    /// <summary>
    /// Tells whether the distributor's service is healthy.
    /// </summary>
    [ServiceContract]
    public interface IServiceHealth
    {
        [OperationContract]
        bool IsHealthy();
    }
}
