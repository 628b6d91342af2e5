/*
 * InstanceId is a data contract wrapping a string-to-string parameter dictionary, which the
 * property stores and returns as it is, with no null check.
 */
using System.Runtime.Serialization;

namespace Norrovo.Distributor.Contracts.Client.Allocation
{
    [DataContract(Namespace = "http://srv.licensing.example/Norrovo.Distributor")]
    public class InstanceId
    {
        private System.Collections.Generic.Dictionary<string, string> gaz;

        [DataMember]
        public System.Collections.Generic.Dictionary<string, string> Parameters
        {
            get
            {
                return gaz;
            }
            set
            {
                gaz = value;
            }
        }
    }
}
