/*
 * License queries scoped by store type ids and a three-part product id: every license, the valid
 * ones, the set of valid feature names, and a membership test for one feature. IQueryLicenses and
 * IQueryLocalFeatures declare the same query shapes without the scoping arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvavel.Agent.Licensing;

namespace Jalvavel.Agent.Internal.CoreServices
{
    public interface ICoreLicensingServices
    {
        IEnumerable<ILicense> All(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        IEnumerable<ILicense> Valid(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        ISet<string> ValidFeatures(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        bool ValidFeaturesContains(string featureName, ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
    }
}
