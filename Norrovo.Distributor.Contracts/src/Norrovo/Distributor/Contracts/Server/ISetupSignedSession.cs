using System.ServiceModel;

namespace Norrovo.Distributor.Contracts.Server
{
    /// <summary>
    /// Opens a signed session with the distributor.
    /// </summary>
    [ServiceContract]
    public interface ISetupSignedSession
    {
        [OperationContract]
        byte[] Open(byte[] request);
    }
}
