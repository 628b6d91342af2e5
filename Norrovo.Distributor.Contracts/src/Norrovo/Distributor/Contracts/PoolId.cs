/*
 * PoolId is a data contract holding a single pool name; unlike the client contracts, its
 * DataContract attribute sets no namespace.
 */
using System.Runtime.Serialization;

namespace Norrovo.Distributor.Contracts
{
    [DataContract]
    public class PoolId
    {
        private string dqy;

        [DataMember]
        public string Name
        {
            get
            {
                return dqy;
            }
            set
            {
                dqy = value;
            }
        }
    }
}
