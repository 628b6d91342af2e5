/*
 * Empty data contract with no members, so only its type distinguishes it.
 */
using System.Runtime.Serialization;

namespace Norrovo.Distributor.Contracts.Client
{
    [DataContract(Namespace = "http://srv.licensing.example/Norrovo.Distributor")]
    public class MessageSignatureRejectedFault
    {
    }
}
