/*
 * Reports that the distributor service indicated an integrity violation, naming the base Uri in an
 * invariant-culture message. A serialization constructor is included.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class DistributorIntegrityException : Exception
    {
        public DistributorIntegrityException(Uri baseUri) : base(string.Format(CultureInfo.InvariantCulture, "Distributor Service indicated an integrity violation at: {0}", baseUri))
        {
        }

        protected DistributorIntegrityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
