/*
 * Store management scoped by store type ids and a three-part product id: list stores and
 * configuration stores, add a license blob, delete by activation key, and initialize, uninitialize
 * or verify initialization. The unscoped IStoreLicenses and IInitializeStores declare parallel
 * members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvavel.Agent.Storage;
using Jalvavel.Agent.Storage.Internal;

namespace Jalvavel.Agent.Internal.CoreServices
{
    public interface ICoreStorageServices
    {
        IEnumerable<IStore> All(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        /// <summary>
        /// Unlike every other member here, the event takes no scope; its EventHandler signature
        /// carries only a sender and EventArgs, so subscribers get no product or store-type ids
        /// from its arguments.
        /// </summary>
        event EventHandler LicenseInstalled;
        IEnumerable<IInternalConfigurationStore> ConfigurationStores(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        void AddLicenseBlob(byte[] blob, ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        void Delete(string activationKey, ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        /// <summary>
        /// Initialize, Uninitialize and VerifyInitialized each take the scope arguments, so a
        /// caller must pass the matching ids and product for each call.
        /// </summary>
        void Initialize(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        void Uninitialize(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
        void VerifyInitialized(ReadOnlyCollection<Guid> storeTypeIds, Tuple<string, string, string> productId);
    }
}
