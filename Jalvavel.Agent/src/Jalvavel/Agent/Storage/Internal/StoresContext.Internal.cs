/*
 * Binds license-store operations to one set of vendor ids and one product id. Each interface
 * member forwards to the core storage services and passes the fields captured at construction. One
 * object therefore serves license listing, install and delete, store initialization, and
 * configuration-store listing. The extension at the end reaches the configuration view by casting
 * the IStoreLicenses it is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Jalvavel.Agent.Configuration;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Internal.CoreServices;
using Jalvavel.Agent.Storage;
using Jalvavel.Agent.Storage.Internal;

internal class StoreLicenses : IStoreLicenses, IHideObjectMembers, IInitializeStores, IInternalConfigurationStores {
    private readonly ICoreStorageServices _storageServices;
    private readonly Tuple<string, string, string> _productId;
    private readonly ReadOnlyCollection<Guid> _vendorIds;

    internal StoreLicenses ( ReadOnlyCollection<Guid> vendorIds
                            , ICoreStorageServices storageServices
                            , Tuple<string, string, string> productId) {
        _productId = productId;
        _vendorIds = vendorIds;
        _storageServices = storageServices;
    }

    IEnumerable<IStore> IStoreLicenses.All() {
        return _storageServices.All(_vendorIds, _productId);
    }

    IEnumerable<IInternalConfigurationStore> IInternalConfigurationStores.All() {
        return _storageServices.ConfigurationStores(_vendorIds, _productId);
    }

    /// <summary>
    /// A null key is rejected here, before it reaches storage; any other key value is passed
    /// through as it is.
    /// </summary>
    void IStoreLicenses.Delete(string activationKey) {
        if (activationKey == null) {
            throw new ArgumentNullException("activationKey");
        }

        _storageServices.Delete(activationKey, _vendorIds, _productId);
    }

    /// <summary>
    /// A null blob fails fast here; an empty array is not checked and goes on to storage.
    /// </summary>
    void IStoreLicenses.Install(byte[] licenseBlob) {
        if (licenseBlob == null) {
            throw new ArgumentNullException("licenseBlob");
        }

        _storageServices.AddLicenseBlob(licenseBlob, _vendorIds, _productId);
    }

    /// <summary>
    /// The handler is attached directly to the storage services' event. This object keeps no
    /// handler list of its own, so removal must pass the same delegate that was added.
    /// </summary>
    event EventHandler IStoreLicenses.LicenseInstalled {
        add {
            _storageServices.LicenseInstalled += value;
        }

        remove {
            _storageServices.LicenseInstalled -= value;
        }
    }

    /// <summary>
    /// Initialize, Uninitialize and Verify each act on the store for this object's vendor ids and
    /// product id.
    /// </summary>
    void IInitializeStores.Initialize() {
        _storageServices.Initialize(_vendorIds, _productId);
    }

    void IInitializeStores.Uninitialize() {
        _storageServices.Uninitialize(_vendorIds, _productId);
    }

    void IInitializeStores.Verify() {
        _storageServices.VerifyInitialized(_vendorIds, _productId);
    }

    /// <summary>
    /// The explicit implementation returns the runtime type through object.GetType.
    /// </summary>
    Type IHideObjectMembers.GetType() {
        return GetType();
    }
}

namespace Jalvavel.Agent.Storage.Internal {
    public class InvalidAnchorLicenseException : Exception {
        public InvalidAnchorLicenseException(string message) : base(message)
        {
        }
    }

    public static class IStoreLicensesInitializationExtensions {
        public static IInternalConfigurationStores Configuration ( this IStoreLicenses that) {
            // This is a direct cast, not 'as'. A store object that lacks the configuration
            // interface throws InvalidCastException here rather than yielding null.
            return ( IInternalConfigurationStores ) that;
        }
    }
}
