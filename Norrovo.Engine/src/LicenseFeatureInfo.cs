/*
 * Presents one license feature's dates through IFeature, built from an untyped expirationDate
 * field and a validUntilSource delegate. ValidUntilClosure is one source whose output is never
 * null.
 */
using System;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Licensing;

#pragma warning disable 1591

public partial class LicenseFeatureInfo : Jalvavel.Agent.Licensing.IFeature, IHideObjectMembers {

    System.Nullable<System.DateTime> Jalvavel.Agent.Licensing.IFeature.ExpirationDate
    {
        get {
            // Unboxing gives null when expirationDate is null and the date when it holds a boxed
            // DateTime; any other stored type throws InvalidCastException.
            return (System.Nullable<System.DateTime>)expirationDate;
        }
    }

    public object data;

    public object state;

    public object expirationDate;

    System.DateTime Jalvavel.Agent.Licensing.IFeature.ValidUntil
    {
        get {
            // With no expiration the feature counts as valid forever (DateTime.MaxValue).
            // Otherwise .Value throws InvalidOperationException if validUntilSource returns null,
            // and NullReferenceException if validUntilSource itself is unset.
            if (expirationDate == null) {
                return System.DateTime.MaxValue;
            } else {
                return validUntilSource().Value;
            }
        }
    }

    System.Nullable<System.DateTime> Jalvavel.Agent.Licensing.IFeature.EndDate
    {
            get {
                // Goes through the interface so EndDate always equals ExpirationDate, including
                // its cast rules.
                return ((IFeature)this).ExpirationDate;
            }
    }

    public LicenseFeatureInfo()
    {
    }

    System.Type IHideObjectMembers.GetType()
    {
        return GetType();
    }

    public sealed class ValidUntilClosure
    {
        public vj2025_fensadex feature;

        public ValidUntilClosure()
        {
        }

        /// <summary>
        /// Wraps feature.kev() in a non-null nullable, so when this is the validUntilSource the
        /// .Value read in ValidUntil always succeeds.
        /// </summary>
        public System.Nullable<System.DateTime> GetValidUntil()
        {
            return new System.Nullable<System.DateTime>(feature.kev());
        }
    }

    public System.Func<System.Nullable<System.DateTime>> validUntilSource;
}
