/*
 * Per-feature limits and dates: usage caps and an expiration that may be null, plus a non-nullable
 * ValidUntil. EndDate is a hidden, obsolete member kept alongside ExpirationDate.
 */
using System;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    public interface IFeature : IHideObjectMembers
    {
        int? ConcurrentUsageLimit { get; }
        int? TotalUsageLimit { get; }
        DateTime? ExpirationDate { get; }
        DateTime ValidUntil { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This Property has been renamed. Please use ExpirationDate instead (renamed for consistency; no semantic impact)")]
        DateTime? EndDate { get; }

    }
}
