/*
 * Not-licensed failure for a request to the distributor at the base Uri that failed, so no license
 * for the feature was obtained. The cause is kept as InnerException, and the Uri and feature are
 * formatted into the message with invariant culture.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Jalvavel.Agent.Execution;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class DistributorNotLicensedException : NotLicensedException
    {
        public DistributorNotLicensedException(Exception innerException, Uri baseUri, string feature) : base(string.Format(CultureInfo.InvariantCulture, "Could not obtain a valid license to execute Protected Code. Request round-trip to Distributor Service at: {0} failed; see InnerException for details. (Required Feature: {1}).", baseUri, feature), innerException)
        {
        }

        protected DistributorNotLicensedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
