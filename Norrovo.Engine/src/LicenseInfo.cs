/*
 * Represents a license whose identity is its ActivationKey: equality and hashing use that key
 * together with the exact runtime type. Nearly every value is produced on demand through
 * delegates. LicenseDataClosure gets fresh license data through getLicenseData on every call. It
 * builds tags, features and the advanced view once, through Lazy fields. It reuses cached
 * delegates so repeated builds share them. LicenseSelectors holds the key and value selectors for
 * those dictionaries as static delegates created on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvavel.Agent.Licensing;
using Jalvavel.Agent.Internal;

#pragma warning disable 1591

public partial class LicenseInfo : Jalvavel.Agent.Licensing.ILicense, IHideObjectMembers {

    /// <summary>
    /// Example: two LicenseInfo objects whose ActivationKey is "A" are equal; a subclass instance
    /// with key "A" is not, because IsSameType requires the same exact runtime type. Keys compare
    /// with string ==, which is ordinal and case-sensitive.
    /// </summary>
    public bool EqualsLicense(LicenseInfo other)
    {
        return IsSameType(other) && ((ILicense)this).ActivationKey == ((ILicense)other).ActivationKey;
    }

    public override int GetHashCode()
    {
        // Consistent with Equals because equal objects share the same key; a null ActivationKey
        // makes this throw NullReferenceException.
        return ((ILicense)this).ActivationKey.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // The type check runs first, so the cast to LicenseInfo cannot fail and null gives false.
        return IsSameType(obj) && EqualsLicense((LicenseInfo)obj);
    }

    private bool IsSameType(object candidate)
    {
        return candidate != null && candidate.GetType() == GetType();
    }

    public override string ToString()
    {
        // Invariant culture keeps the text the same on every machine, for example "License(
        // ActivationKey: A)".
        return string.Format(CultureInfo.InvariantCulture, "License( ActivationKey: {0})", ((ILicense)this).ActivationKey);
    }

    public LicenseInfo()
    {
    }

    System.Type IHideObjectMembers.GetType()
    {
        return GetType();
    }

    public string activationKey;

    public Func<IDictionary<string,string>> getTags;

    public Func<bool> getStatusFlag;

    public Func<DateTime> getUtcTimestamp;

    public Func<int> getRevisionNumber;

    public Func<TimeSpan?> getGracePeriod;

    public Func<ILicenseAdvanced> getAdvanced;

    public Func<DateTime> getStartDate;

    public Func<DateTime> getEffectiveDate;

    public sealed class LicenseDataHolder
    {
        public cB2025_fensadex licenseData;

        public LicenseDataHolder()
        {
        }

        /// <summary>
        /// Matches the Func&lt;cB2025_fensadex&gt; shape that LicenseDataClosure.getLicenseData and
        /// LicensePeriodInfo expect, always returning the same captured data.
        /// </summary>
        public cB2025_fensadex GetLicenseData()
        {
            return licenseData;
        }
    }

    public sealed class LicenseDataClosure
    {
        /// <summary>
        /// Called afresh by every getter below, so each value reflects whatever data the delegate
        /// returns at that moment.
        /// </summary>
        public Func<cB2025_fensadex> getLicenseData;

        public System.Lazy<Dictionary<string, string>> tags;

        public System.Lazy<Dictionary<string, IFeature>> features;

        public System.Lazy<LicenseAdvancedInfo> advanced;
        public LicenseAdvancedInfo BuildAdvanced()
        {
            // Each of the eight delegates is created once and cached in a field, then passed in
            // LicenseAdvancedInfo's positional constructor order, which must stay aligned because
            // several share a type.
            return new LicenseAdvancedInfo(concurrentUsageLimitGetter ?? (concurrentUsageLimitGetter = new System.Func<System.Nullable<int>>(GetConcurrentUsageLimit)), totalUsageLimitGetter ?? (totalUsageLimitGetter = new System.Func<System.Nullable<int>>(GetTotalUsageLimit)), virtualMachineAllowedGetter ?? (virtualMachineAllowedGetter = new System.Func<bool>(IsVirtualMachineAllowed)), periodGetter ?? (periodGetter = new System.Func<Jalvavel.Agent.Licensing.ILicensePeriod>(GetPeriod)), allFeaturesGetter ?? (allFeaturesGetter = new System.Func<System.Collections.Generic.IDictionary<string, Jalvavel.Agent.Licensing.IFeature>>(GetFeatures)), expirationDateGetter ?? (expirationDateGetter = new System.Func<System.Nullable<System.DateTime>>(GetExpirationDate)), subscriptionGetter ?? (subscriptionGetter = new System.Func<bool>(IsSubscription)), serverOSDeniedGetter ?? (serverOSDeniedGetter = new System.Func<bool>(IsServerOSDenied)));
        }

        public Dictionary<string, string> BuildTags()
        {
            // ToDictionary throws ArgumentException when two dhl items share the same idq key and
            // ArgumentNullException on a null key; behind the Lazy tags field, a failure here is
            // cached and thrown again on every read.
            return System.Linq.Enumerable.ToDictionary<vE2025_fensadex, string, string>(getLicenseData.Invoke().dhl, LicenseSelectors.keySelector ?? (LicenseSelectors.keySelector = new System.Func<vE2025_fensadex, string>(LicenseSelectors.Instance.SelectKey)), LicenseSelectors.valueSelector ?? (LicenseSelectors.valueSelector = new System.Func<vE2025_fensadex, string>(LicenseSelectors.Instance.SelectValue)));
        }

        public System.Collections.Generic.IDictionary<string,string> GetTags()
        {
            return tags.Value;
        }

        public bool GetStatusFlag()
        {
            return getLicenseData.Invoke().dhk == ce2025_fensadex.rlo;
        }

        public System.DateTime GetUtcTimestamp()
        {
            // SpecifyKind only relabels the kind to Utc and does not shift the clock value;
            // GetStartDate does the same with Local.
            return System.DateTime.SpecifyKind(getLicenseData.Invoke().dhj, System.DateTimeKind.Utc);
        }

        public int GetRevisionNumber()
        {
            return getLicenseData.Invoke().lcg();
        }

        public System.Nullable<System.TimeSpan> GetGracePeriod()
        {
            // Always returns a value, never null, even though the type allows one.
            return new System.Nullable<System.TimeSpan>(getLicenseData.Invoke().dgy.kel);
        }

        public System.DateTime GetStartDate()
        {
            return System.DateTime.SpecifyKind(getLicenseData.Invoke().dgz, System.DateTimeKind.Local);
        }

        public System.DateTime GetEffectiveDate()
        {
            return getLicenseData.Invoke().lbx();
        }

        internal System.Nullable<int> GetConcurrentUsageLimit()
        {
            // Example: a stored value of 3000000000 clamps to int.MaxValue, and a value for which
            // vp2025_fensadex.yeu is true becomes null.
            return getLicenseData.Invoke().dgy.kem.ToNullableLimit();
        }

        internal System.Nullable<int> GetTotalUsageLimit()
        {
            return getLicenseData.Invoke().dgy.ken.ToNullableLimit();
        }

        internal bool IsVirtualMachineAllowed()
        {
            return getLicenseData.Invoke().dhd;
        }

        internal Jalvavel.Agent.Licensing.ILicensePeriod GetPeriod()
        {
            // Creates a new LicensePeriodInfo on each call, sharing getLicenseData, so its dates
            // are read live on each access rather than copied.
            return new LicensePeriodInfo(getLicenseData);
        }

        internal System.Collections.Generic.IDictionary<string,Jalvavel.Agent.Licensing.IFeature> GetFeatures()
        {
            return features.Value;
        }

        internal System.Nullable<System.DateTime> GetExpirationDate()
        {
            // Uses the same yeu test and Local kind as LicensePeriodInfo.EndDate; changing one
            // without the other makes the two views disagree.
            var expiration = getLicenseData.Invoke().dgy.kej;
            if (vp2025_fensadex.yeu(expiration)) {
                return default(DateTime?);
            } else {
                return DateTime.SpecifyKind(expiration, DateTimeKind.Local);
            }
        }

        public Dictionary<string, Jalvavel.Agent.Licensing.IFeature> BuildFeatures()
        {
            // Keyed by each feature's fxz, with LicenseFeatureInfo.lfd building each value;
            // duplicate feature names throw ArgumentException.
            return System.Linq.Enumerable.ToDictionary<vj2025_fensadex, string, Jalvavel.Agent.Licensing.IFeature>(getLicenseData.Invoke().lcd(), LicenseSelectors.featureNameSelector ?? (LicenseSelectors.featureNameSelector = new System.Func<vj2025_fensadex, string>(LicenseSelectors.Instance.SelectFeatureName)), LicenseFeatureInfo.lfd);
        }

        internal bool IsSubscription()
        {
            return getLicenseData.Invoke().lch();
        }

        internal bool IsServerOSDenied()
        {
            return getLicenseData.Invoke().dhe;
        }

        public Jalvavel.Agent.Licensing.ILicenseAdvanced GetAdvanced()
        {
            return advanced.Value;
        }

        public System.Func<System.Nullable<int>> concurrentUsageLimitGetter;

        public System.Func<System.Nullable<int>> totalUsageLimitGetter;

        public System.Func<bool> virtualMachineAllowedGetter;

        public System.Func<Jalvavel.Agent.Licensing.ILicensePeriod> periodGetter;

        public System.Func<System.Collections.Generic.IDictionary<string, Jalvavel.Agent.Licensing.IFeature>> allFeaturesGetter;

        public System.Func<System.Nullable<System.DateTime>> expirationDateGetter;

        public System.Func<bool> subscriptionGetter;

        public System.Func<bool> serverOSDeniedGetter;
    }

    [Serializable]
    private sealed class LicenseSelectors
    {
        public LicenseSelectors()
        {
        }

        internal string SelectKey(vE2025_fensadex pair)
        {
            return pair.idq;
        }

        internal string SelectValue(vE2025_fensadex pair)
        {
            return pair.idr;
        }

        internal string SelectFeatureName(vj2025_fensadex feature)
        {
            return feature.fxz;
        }

        /// <summary>
        /// Shared instance whose methods back the static selector delegates; those delegates start
        /// null and are assigned on first use.
        /// </summary>
        public static readonly LicenseSelectors Instance = new LicenseSelectors();

        public static Func<vE2025_fensadex, string> keySelector;

        public static Func<vE2025_fensadex, string> valueSelector;

        public static Func<vj2025_fensadex, string> featureNameSelector;
    }
}
