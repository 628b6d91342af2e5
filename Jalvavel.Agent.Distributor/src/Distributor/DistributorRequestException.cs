/*
 * General failure of a request round-trip to the distributor service at the given base Uri. Unlike
 * DistributorNotLicensedException, it names no feature, and the cause stays in InnerException.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class DistributorRequestException : Exception
    {
        public DistributorRequestException(Exception innerException, Uri baseUri) : base(string.Format(CultureInfo.InvariantCulture, "An exception occurred during a request round-trip to the Distributor Service at: {0}; see the InnerException for details.", baseUri), innerException)
        {
        }

        protected DistributorRequestException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
