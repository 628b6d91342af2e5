/*
 * Detailed license terms behind ILicense.Advanced: a string-keyed map of IFeature values,
 * license-wide usage caps and an expiration that may be null, and flags for virtual-machine,
 * server-OS and subscription conditions. Period is kept only as a hidden obsolete member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    public interface ILicenseAdvanced : IHideObjectMembers
    {
        IDictionary<string, IFeature> AllFeatures();
        int? ConcurrentUsageLimit { get; }
        int? TotalUsageLimit { get; }
        // ReSharper disable once UnusedMemberInSuper.Global
        bool IsVirtualMachineAllowed { get; }
        bool IsServerOSDenied { get; }
        DateTime? ExpirationDate { get; }
        bool IsSubscription { get; }

        [Obsolete("Removed for simplicity:- .EndDate is available as ExpirationDate and StartDate is enforced but not exposed programmatically")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        // ReSharper disable once UnusedMemberInSuper.Global
        ILicensePeriod Period { get; }
    }
}
