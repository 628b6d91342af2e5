/*
 * Not-licensed failure for a required feature that was found neither in local licenses nor in the
 * current checked-out feature set. The message embeds the feature name, formatted with invariant
 * culture, and the protected constructor supports serialization.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Jalvavel.Agent.Execution;

namespace Jalvavel.Agent.Distributor
{
    [Serializable]
    public class CheckedOutNotLicensedException : NotLicensedException
    {
        public CheckedOutNotLicensedException(string feature) : base(string.Format(CultureInfo.InvariantCulture, "Could not obtain a valid license to execute Protected Code. Neither local licenses nor the currently Checked Out Feature set includes the requested Feature. (Required Feature: {0}).", feature))
        {
        }

        protected CheckedOutNotLicensedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
