/*
 * Not-licensed failure stating two facts: the distributor at the given base Uri reported an
 * integrity violation, and this happened after the local license search had finished. Both the Uri
 * and the required feature appear in the invariant-culture message.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Jalvavel.Agent.Execution;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class DistributorIntegrityNotLicensedException : NotLicensedException
    {
        public DistributorIntegrityNotLicensedException(Uri baseUri, string feature) : base(string.Format(CultureInfo.InvariantCulture, "Could not obtain a valid license to execute Protected Code. Distributor Service indicated an integrity violation at: {0} after local license search was completed. (Required Feature: {1}).", baseUri, feature))
        {
        }

        protected DistributorIntegrityNotLicensedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
