/*
 * Not-licensed failure for a configured named-user function that returned null or threw. The cause
 * is kept as InnerException, and its string form is also formatted into the message with invariant
 * culture.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Jalvavel.Agent.Execution;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class NotLicnesedInvalidNamedUserException : NotLicensedException
    {
        public NotLicnesedInvalidNamedUserException(Exception innerException) : base(string.Format(CultureInfo.InvariantCulture, "Configured NamedUser function either returned null or threw an unhandled exception. If configured NamedUser must always return a valid string. See InnerException: {0}", innerException), innerException)
        {
        }

        protected NotLicnesedInvalidNamedUserException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
