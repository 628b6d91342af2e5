/*
 * Presents the advanced license details (usage limits, virtual machine and server OS rules,
 * period, features, expiration, subscription) by calling a delegate supplied for each one. No
 * value is cached: every property read calls its delegate again, so results follow whatever state
 * the delegate reads. All members are explicit interface implementations, reachable only through
 * ILicenseAdvanced or IHideObjectMembers.
 */
using System;
using System.Collections.Generic;
using Jalvavel.Agent.Licensing;
using Jalvavel.Agent.Internal;

#pragma warning disable 1591

public class LicenseAdvancedInfo : Jalvavel.Agent.Licensing.ILicenseAdvanced, IHideObjectMembers {

    /// <summary>
    /// Three parameters share the type Func&lt;bool&gt; and two share Func&lt;int?&gt;, so a caller
    /// that swaps positions still compiles but reports the wrong flag or limit; BuildAdvanced in
    /// LicenseDataClosure passes them in this exact order. A null delegate is accepted here and
    /// only fails with NullReferenceException when its property is read.
    /// </summary>
    public LicenseAdvancedInfo(Func<Nullable<int>> getConcurrentUsageLimit, Func<Nullable<int>> getTotalUsageLimit, Func<bool> getIsVirtualMachineAllowed, Func<ILicensePeriod> getPeriod, Func<IDictionary<string, IFeature>> getAllFeatures, Func<Nullable<DateTime>> getExpirationDate, Func<bool> getIsSubscription, Func<bool> getIsServerOSDenied)
    {
        period = getPeriod;
        allFeatures = getAllFeatures;
        isVirtualMachineAllowed = getIsVirtualMachineAllowed;
        isServerOSDenied = getIsServerOSDenied;
        concurrentUsageLimit = getConcurrentUsageLimit;
        totalUsageLimit = getTotalUsageLimit;
        expirationDate = getExpirationDate;
        isSubscription = getIsSubscription;
    }

    System.Nullable<int> Jalvavel.Agent.Licensing.ILicenseAdvanced.ConcurrentUsageLimit
    {
        get {
            return concurrentUsageLimit();
        }
    }

    System.Nullable<int> Jalvavel.Agent.Licensing.ILicenseAdvanced.TotalUsageLimit
    {
        get {
            return totalUsageLimit();
        }
    }

    bool Jalvavel.Agent.Licensing.ILicenseAdvanced.IsVirtualMachineAllowed
    {
        get {
            return isVirtualMachineAllowed();
        }
    }

    Jalvavel.Agent.Licensing.ILicensePeriod Jalvavel.Agent.Licensing.ILicenseAdvanced.Period
    {
        get {
            return period();
        }
    }

    bool Jalvavel.Agent.Licensing.ILicenseAdvanced.IsServerOSDenied
    {
        get {
            return isServerOSDenied();
        }
    }

    private readonly Func<int?> concurrentUsageLimit;

    private readonly Func<int?> totalUsageLimit;

    private readonly Func<bool> isVirtualMachineAllowed;

    private readonly Func<bool> isServerOSDenied;

    private readonly Func<ILicensePeriod> period;

    private readonly Func<IDictionary<string, IFeature>> allFeatures;

    private readonly Func<DateTime?> expirationDate;

    private readonly Func<bool> isSubscription;

    /// <summary>
    /// Returns whatever dictionary the delegate yields; with LicenseDataClosure as the source, this
    /// is the same lazily built instance on every call.
    /// </summary>
    System.Collections.Generic.IDictionary<string,Jalvavel.Agent.Licensing.IFeature> Jalvavel.Agent.Licensing.ILicenseAdvanced.AllFeatures()
    {
        return allFeatures();
    }

    System.Nullable<System.DateTime> Jalvavel.Agent.Licensing.ILicenseAdvanced.ExpirationDate
    {
            get {
                return expirationDate();
            }
    }

    bool Jalvavel.Agent.Licensing.ILicenseAdvanced.IsSubscription
    {
        get {
            return isSubscription();
        }
    }

    /// <summary>
    /// Returns the runtime type, so a subclass reports its own type here.
    /// </summary>
    System.Type IHideObjectMembers.GetType()
    {
        return GetType();
    }
}
