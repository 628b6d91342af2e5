/*
 * Answers license and feature queries for one product by forwarding each call to the core
 * licensing services, along with the stored working-set restriction and product ids. The obsolete
 * IQueryFeatures members and the IQueryLocalFeatures members call the same two core methods, so
 * both interfaces report identical results. Only the renewal query adds logic of its own,
 * filtering the full license list on the client side.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Internal.CoreServices;
using Jalvavel.Agent.Licensing;

internal class LicenseQueries : IQueryLicenses, IQueryLocalFeatures, IQueryFeatures
{
    private readonly ICoreLicensingServices i_coreLicensingServices;
    private readonly Tuple<string, string, string> i_productIds;
    private readonly ReadOnlyCollection<Guid> i_workingSetRestriction;

    internal LicenseQueries(ReadOnlyCollection<Guid> workingSetRestriction, ICoreLicensingServices coreLicensingServices, Tuple<string, string, string> productIds)
    {
        i_productIds = productIds;
        i_workingSetRestriction = workingSetRestriction;
        i_coreLicensingServices = coreLicensingServices;
    }

    IEnumerable<ILicense> IQueryLicenses.All()
    {
        return i_coreLicensingServices.All(i_workingSetRestriction, i_productIds);
    }

    IEnumerable<ILicense> IQueryLicenses.Valid()
    {
        return i_coreLicensingServices.Valid(i_workingSetRestriction, i_productIds);
    }

    /// <summary>
    /// Returns an enumerable to itemize all licenses that are due for renewal.
    /// </summary>
    /// <returns>An Enumerable.</returns>
    IEnumerable<ILicense> IQueryLicenses.DueForRenewalNow()
    {
        // Reading the clock once means every license in the enumeration is compared against the
        // same instant.
        var now = DateTime.Now;
        // This starts from All rather than Valid, so invalid licenses can be listed too.
        // Non-subscription licenses are never due; a subscription is due only when strictly past
        // its expiration, so one expiring exactly at now is not yet listed.
        return i_coreLicensingServices.All(i_workingSetRestriction, i_productIds).Where(l => l.Advanced.IsSubscription ? now > l.Advanced.ExpirationDate : false);
    }

    /// <summary>
    /// Returns the set of features from all valid licenses.
    /// </summary>
    /// <returns>A set of features.</returns>
    ISet<string> IQueryFeatures.ValidAvailable()
    {
        return i_coreLicensingServices.ValidFeatures(i_workingSetRestriction, i_productIds);
    }

    bool IQueryFeatures.ValidAvailableContains(string featureName)
    {
        return i_coreLicensingServices.ValidFeaturesContains(featureName, i_workingSetRestriction, i_productIds);
    }

    ISet<string> IQueryLocalFeatures.Valid()
    {
        // Same core call as IQueryFeatures.ValidAvailable above.
        return i_coreLicensingServices.ValidFeatures(i_workingSetRestriction, i_productIds);
    }

    bool IQueryLocalFeatures.ValidContains(string featureName)
    {
        // The feature name goes to the core service without a local null check.
        return i_coreLicensingServices.ValidFeaturesContains(featureName, i_workingSetRestriction, i_productIds);
    }

    Type IHideObjectMembers.GetType()
    {
        return GetType();
    }
}
