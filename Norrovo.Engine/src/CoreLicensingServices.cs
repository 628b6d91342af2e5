/*
 * Exposes licensing queries (all licenses, valid licenses, valid features, a single feature test)
 * as a MEF part and sends each query to PermutedExecutionServices.ExecuteMethod, casting the
 * untyped result back to the interface's return type. The importing constructor runs Initialize
 * with the custom stores and optional options, so that runs first. The nested closures each
 * capture one value: a lazy store, a license factory or a string key. Each exposes a method whose
 * shape matches a Func delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

[ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[Export("ICoreLicensingServices", typeof(object))]
public sealed class CoreLicensingServices : Jalvavel.Agent.Internal.CoreServices.ICoreLicensingServices {

    /// <summary>
    /// The cast throws InvalidCastException if the handler returns an object that is not an
    /// IEnumerable of ILicense; a null result passes through as null.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerable<Jalvavel.Agent.Licensing.ILicense> All(System.Collections.ObjectModel.ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId)
    {
        return (IEnumerable<Jalvavel.Agent.Licensing.ILicense>)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "3f2462cf48114a1bb315f30d36e06079", "fensadex", new object[] { storeTypeIds, productId }, null, null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerable<Jalvavel.Agent.Licensing.ILicense> Valid(System.Collections.ObjectModel.ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId)
    {
        return (IEnumerable<Jalvavel.Agent.Licensing.ILicense>)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "77659bb307f7469abacfe8747418080f", "fensadex", new object[] { storeTypeIds, productId }, null, null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ISet<string> ValidFeatures(System.Collections.ObjectModel.ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId)
    {
        return (ISet<string>)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "335fc3e9af904f0eb2b8bc141afc4c26", "fensadex", new object[] { storeTypeIds, productId }, null, null);
    }

    /// <summary>
    /// Unboxing to bool throws NullReferenceException when the handler returns null and
    /// InvalidCastException for any non-bool result.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ValidFeaturesContains(string featureName, System.Collections.ObjectModel.ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId)
    {
        return (bool)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "d53ebbfaab7748f5a4c3074aa6d0aca6", "fensadex", new object[] { featureName, storeTypeIds, productId }, null, null);
    }

    /// <summary>
    /// "ch" is imported with AllowDefault, so options is null when nothing exports it.
    /// </summary>
    [ImportingConstructor]
    public CoreLicensingServices([ImportMany("ICustomStore")] IEnumerable<Lazy<object, Dictionary<string,object>>> customStores, [Import("ch", AllowDefault=true)] object options)
    {
       Initialize(customStores, options);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Initialize(IEnumerable<Lazy<object, Dictionary<string,object>>> customStores, object options)
    {
        object[] arguments = {customStores, options};
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "00137ef55eb54ebdae7ab7e2ad9ec1ed", "fensadex", arguments, null, null);
    }

    public f2025_fensadex storeSource;

    public object state;

    public sealed class LicenseListClosure
    {
        public System.Lazy<co2025_fensadex> lazyStore;
        public LicenseFactory factory;
        public LicenseListClosure()
        {
        }
        public co2025_fensadex GetStore()
        {
            return lazyStore.Value;
        }
        /// <summary>
        /// Select is deferred: factory.ood runs for each LicenseEntry in Item2 only while the
        /// result is enumerated, and runs again on every new enumeration; Item1 is not read.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Jalvavel.Agent.Licensing.ILicense> SelectLicenses(System.Tuple<x2025_fensadex, System.Collections.Generic.IEnumerable<LicenseEntry>> storeEntries)
        {
            return System.Linq.Enumerable.Select<LicenseEntry, Jalvavel.Agent.Licensing.ILicense>(storeEntries.Item2, factory.ood);
        }
    }

    public sealed class LazyStoreClosure
    {
        public System.Lazy<co2025_fensadex> lazyStore;
        public LazyStoreClosure()
        {
        }
        public co2025_fensadex GetStore()
        {
            return lazyStore.Value;
        }
    }

    public sealed class KeyMatchClosure
    {
        public string key;
        public KeyMatchClosure()
        {
        }
        /// <summary>
        /// Ordinal comparison is exact and case-sensitive, so "Key" does not match "key"; a null
        /// candidate throws NullReferenceException, and a null key simply gives false.
        /// </summary>
        public bool Matches(string candidate)
        {
            return candidate.Equals(key, System.StringComparison.Ordinal);
        }
    }

    public sealed class LazyStoreHolder
    {
        public System.Lazy<co2025_fensadex> lazyStore;
        public LazyStoreHolder()
        {
        }
        public co2025_fensadex GetStore()
        {
            return lazyStore.Value;
        }
    }
}
