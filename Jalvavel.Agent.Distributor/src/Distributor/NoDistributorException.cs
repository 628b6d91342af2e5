/*
 * Signals that the configured discovery produced no distributor Uri. The fixed message points to
 * the WithDistributor and WithDiscovery chain, which must yield a non-null Uri.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class NoDistributorException : Exception
    {
        public NoDistributorException() : base("Your Distributor Discovery configuration did not yield a Distributor. Please ensure your AgentContext.Configure expression includes an appropriate .WithDistributor( ... .WithDiscovery( ... ) ... ) sequence that will yield a non-null Distributor Uri.")
        {
        }

        protected NoDistributorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
