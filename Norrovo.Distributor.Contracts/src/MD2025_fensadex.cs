/*
 * Supports license checkout from a distributor service: on-disk caching of checkouts, a context
 * that lists and acquires pool checkouts, adapters for the checkout interfaces, request objects
 * for client calls, a registry of license sources, and an event holder. Many members pack their
 * arguments into an object array and pass it, with the instance (null for statics) and two string
 * keys, to PermutedExecutionServices, then cast the returned object to their declared type.
 * Storage reaches the file system only through Mu2025_fensadex, and GuardedCheckoutStorage turns
 * every failure into CheckoutStorageAccessException. Client failures in CheckoutContext are
 * rethrown as DistributorRequestException carrying the client address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;
using Jalvavel.Agent.Distributor;
using Jalvavel.Agent.Storage.Internal;

/// <summary>
/// Both interface members go through PermutedExecutionServices. The empty constructor leaves data
/// and context null.
/// </summary>
public sealed class LocalLicenseSource : nM2025_fensadex
{
    public object data;

    public object context;

    public LocalLicenseSource()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    Tuple<bool, object> nM2025_fensadex.vnf(Func<byte[], string, bool> validator)
    {
        object[] args = new object[1] { validator };
        // A null result passes the cast as null. A non-null result of any other type throws
        // InvalidCastException.
        return (Tuple<bool, object>)PermutedExecutionServices.ExecuteMethod(this, "7cb331351c4e48fc9f4c05f731bf379e", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    object nM2025_fensadex.jgo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unlike ExecuteMethod, this call takes no argument array, only the instance and the
            // two keys.
            return PermutedExecutionServices.ExecuteProperty(this, "4e2e2757f071451a9fc9594cb230388a", "D13C2557AE13FCCE010AC9F3BCFEB8FC");
        }
    }

}

/// <summary>
/// Reads a cached checkout through whatever Mu2025_fensadex it is given. HasCheckout tests key "1",
/// while ReadCheckout reads key "2".
/// </summary>
public sealed class CheckoutCache
{
    public CheckoutCache(Mu2025_fensadex storage)
    {
        this.storage = storage;
    }

    public bool HasCheckout()
    {
        // With FileCheckoutStorage this asks whether "1.dat" exists in its folder.
        return storage.wlj("1");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ISet<string> GetFeatures()
    {
        object[] args = new object[0];
        return (ISet<string>)PermutedExecutionServices.ExecuteMethod(this, "bc183d97e9b341cda2275be91c9cab5c", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DateTime GetValidUntil()
    {
        object[] args = new object[0];
        // Casting to DateTime unboxes the result, so a null return throws NullReferenceException
        // instead of yielding a default date.
        return (DateTime)PermutedExecutionServices.ExecuteMethod(this, "08fc36f242454517aa7e873990ba46f0", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    public byte[] ReadCheckout()
    {
        // With FileCheckoutStorage this reads all of "2.dat" and throws FileNotFoundException when
        // it is missing. Behind GuardedCheckoutStorage, that error arrives as
        // CheckoutStorageAccessException.
        return storage.wlk("2");
    }

    /// <summary>
    /// Set once by the constructor and never checked for null, so a null storage fails only on the
    /// first call.
    /// </summary>
    public readonly Mu2025_fensadex storage;
}

/// <summary>
/// Use filesystem for storing locally cached data.
/// </summary>
internal sealed class FileCheckoutStorage
    : Mu2025_fensadex
{
    public FileCheckoutStorage(string folder)
    {
        // The folder is checked only here, so a folder removed later shows up as I/O errors in the
        // read and write methods.
        if (!System.IO.Directory.Exists(folder))
            throw new System.IO.DirectoryNotFoundException(folder);

        this.folder = folder;
    }

    bool Mu2025_fensadex.wlj(string key)
    {
        var path = this.GetFile(key);

        // A new FileInfo is built on each call, so Exists reflects the disk at that moment rather
        // than a cached state. A directory with the same name reports false.
        return path.Exists;
    }

    byte[] Mu2025_fensadex.wlk(string key)
    {
        var path = GetFile(key);
        return System.IO.File.ReadAllBytes(path.FullName);
    }

    void Mu2025_fensadex.wll(string key, byte[] content)
    {
        var oFile = GetFile(key);
        // Creates the file or overwrites it completely, so the old content of the key never
        // survives a write.
        System.IO.File.WriteAllBytes(oFile.FullName, content);
    }

    /// <summary>
    /// Unlike the other members, this one is public and satisfies the interface implicitly.
    /// FileInfo.Delete does not throw when the file is already absent.
    /// </summary>
    public void wlm(string key)
    {
        var oFile = GetFile(key);
        oFile.Delete();
    }

    private System.IO.FileInfo GetFile(string key)
    {
        // Each key maps to one file in the folder. For example, key "2" becomes folder/2.dat.
        return new System.IO.FileInfo(System.IO.Path.Combine(folder, (key + ".dat")));
    }

    private readonly string folder;
}

/// <summary>
/// Wrapper for a storage which may break.
/// </summary>
public sealed class GuardedCheckoutStorage
    : Mu2025_fensadex
{
    public GuardedCheckoutStorage(Func<Mu2025_fensadex> factory)
    {

        // The assignment is an expression whose value is the new storage, which lets the generic
        // Attempt<T> run it. A throwing factory makes the constructor throw
        // CheckoutStorageAccessException.
        Attempt(() => this.inner = factory());
    }

    bool Mu2025_fensadex.wlj(string key)
    {
        // Any exception is wrapped, including a NullReferenceException when the factory returned
        // null.
        return Attempt(() => this.inner.wlj(key));
    }

    byte[] Mu2025_fensadex.wlk(string key)
    {
        return Attempt(() => this.inner.wlk(key));
    }

    void Mu2025_fensadex.wll(string key, byte[] content)
    {
        AttemptAction(() => this.inner.wll(key, content));
    }

    void Mu2025_fensadex.wlm(string key)
    {
        AttemptAction(() => this.inner.wlm(key));
    }

    /// <summary>
    /// Catches every Exception type and passes it to the wrapper, so callers only ever see
    /// CheckoutStorageAccessException from this class.
    /// </summary>
    private static T Attempt<T>(Func<T> operation)
    {
        try
        {
            return operation();
        }
        catch (Exception e)
        {
            throw new CheckoutStorageAccessException(e);
        }
    }

    /// <summary>
    /// The void twin of Attempt, needed because an Action cannot be passed where a Func&lt;T&gt; is
    /// expected.
    /// </summary>
    private static void AttemptAction(Action operation)
    {
        try
        {
            operation();
        }
        catch (Exception e)
        {
            throw new CheckoutStorageAccessException(e);
        }
    }

    /// <summary>
    /// This field cannot be readonly, because the constructor assigns it inside a lambda, which the
    /// language forbids for readonly fields.
    /// </summary>
    private Mu2025_fensadex inner;
}

[Export]
public class DistributorConfigurationHost
{
    /// <summary>
    /// Because AllowDefault is true, composition still succeeds when no "dc" export exists, and
    /// configuration is then null.
    /// </summary>
    [ImportingConstructor]
    public DistributorConfigurationHost([Import("dc", AllowDefault = true)] object configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// The store field must be assigned before CreateStorage is called. The folder that store
    /// returns for "0" must already exist, or FileCheckoutStorage throws
    /// DirectoryNotFoundException.
    /// </summary>
    public sealed class StorageFactory
    {
        public StorageFactory()
        {

        }

        public Mu2025_fensadex CreateStorage()
        {
            return new FileCheckoutStorage(store.GetFolder("0"));
        }

        public IInternalConfigurationStore store;
    }
    public readonly object configuration;

}

/// <summary>
/// Encapsulation of external operations invoked by a client. Can't be serialized.
/// </summary>
public sealed class CheckoutContext
    : Jalvavel.Agent.Distributor.ICheckoutContext
    , Jalvavel.Agent.Internal.IHideObjectMembers
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    IAvailableCheckout[] Jalvavel.Agent.Distributor.ICheckoutContext.AvailableNow()
    {
        object[] args = new object[0];
        // A null result passes the cast. A result that is not an IAvailableCheckout[] throws
        // InvalidCastException.
        return (IAvailableCheckout[])PermutedExecutionServices.ExecuteMethod(this, "fc6853387a2244d092b90a2942a5e6eb", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    private static DateTime AddClamped(DateTime start, TimeSpan span)
    {
        // See https://connect.microsoft.com/VisualStudio/feedback/details/386716/861413
        var bendorDateProof = (DateTime.MaxValue - start);
        // Clamps the span so the sum stops at DateTime.MaxValue instead of throwing
        // ArgumentOutOfRangeException. For example, with start at MaxValue minus 1 day and span 30
        // days, the room is 1 day, so the result is MaxValue. Negative spans are not clamped, so a
        // sum falling below MinValue still throws.
        var bendorCheckedSpan = span > bendorDateProof ? bendorDateProof : span;

        return start + bendorCheckedSpan;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Norrovo.Distributor.Contracts.Client.Allocation.Checkout.PoolAvailability[] QueryAvailability(DistributorClient client)
    {
        object[] args = new object[1] { client };
        return (Norrovo.Distributor.Contracts.Client.Allocation.Checkout.PoolAvailability[])PermutedExecutionServices.ExecuteMethod(this, "2973adfb42aa4c37b690861fb19d622e", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    bool Jalvavel.Agent.Distributor.ICheckoutContext.TryGetCurrent(out ICheckout checkout)
    {
        // The out value is always assigned, and it is null whenever false is returned.
        checkout = this.GetCurrent();
        return checkout != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal ICheckout GetCurrent()
    {
        object[] args = new object[0];
        return (ICheckout)PermutedExecutionServices.ExecuteMethod(this, "b05d4191490b41198e5146fbbfdc85a8", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Acquire(string poolName, DateTime until)
    {
        object[] args = new object[2] { poolName, until };
        PermutedExecutionServices.ExecuteMethod(this, "97584947bbd44bfabbd16ebc9cbab781", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);

    }

    /// <summary>
    /// The now and owner fields must be set before Convert. Being nested, the class can bind
    /// owner's private Acquire as the delegate.
    /// </summary>
    public sealed class AvailabilityConverter
    {
        public AvailabilityConverter()
        {

        }
        public IAvailableCheckout Convert(Norrovo.Distributor.Contracts.Client.Allocation.Checkout.PoolAvailability availability)
        {
            // AvailableUntil is now plus the pool's span, clamped. For example, now 10:00 with a
            // span of 2 hours gives 12:00. Acquiring on the result calls owner.Acquire with the
            // pool name.
            return new DelegatingAvailableCheckout(availability.Id.Name, AddClamped(now, availability.AvailableTimeSpan), owner.Acquire);
        }
        public System.DateTime now;
        public CheckoutContext owner;
    }

    public Func<DistributorClient> distributorClientFactory;

    public Func<nk2025_fensadex> licenseClientFactory;

    public static void ThrowIntegrityFailure(DistributorClient client)
    {
        // Always throws. A null client raises NullReferenceException first.
        throw new DistributorIntegrityException(client.Address);
    }

    public static void Execute(DistributorClient client, Action<DistributorClient> action)
    {
        // Adapts the Action to ExecuteWithResult, which needs a value to return. The 42 is
        // discarded.
        ExecuteWithResult(client, target => { action(target); return 42; });

    }

    public static T ExecuteWithResult<T>(DistributorClient client, Func<DistributorClient, T> operation)
    {
        try
        {
            // Every exception from the operation is wrapped with the client's address. Address is
            // itself computed by a call, so if reading it throws inside the catch, that exception
            // escapes instead.
            return operation(client);
        }
        catch (Exception e)
        {
            throw new DistributorRequestException(e, client.Address);
        }
    }

    public static T ExecuteLicensing<T>(nk2025_fensadex client, Func<nk2025_fensadex, T> operation)
    {
        try
        {
            return operation(client);
        }
        catch (Exception e)
        {
            // Same wrapping as ExecuteWithResult, but it takes the address from the licensing
            // client's hom.
            throw new DistributorRequestException(e, client.hom);
        }
    }

    public object dependency1;

    public object dependency2;

    public CheckoutCache cache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Relinquish()
    {
        object[] args = new object[0];
        PermutedExecutionServices.ExecuteMethod(this, "731336c79b744759b2c5fd35050c5ca7", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    /// <summary>
    /// All fields must be set before either method is used. RequestLicense uses only credentials.
    /// </summary>
    public sealed class CheckoutRequest
    {
        public CheckoutRequest()
        {

        }

        public byte[] RequestLicense(nk2025_fensadex client)
        {

            return client.qij(credentials);

        }

        public byte[] RequestCheckout(DistributorClient client)
        {

            // The duration is until minus from, so 09:00 to 17:00 sends 8 hours. An until earlier
            // than from passes a negative span through unchecked.
            return client.Checkout(credentials, new Norrovo.Distributor.Contracts.PoolId()
            {
                Name = poolName
            }, from
            , until - from);

        }

        public Sf2025_fensadex credentials;

        public string poolName;

        public DateTime from;

        public DateTime until;
    }

    public object dependency3;

    Type Jalvavel.Agent.Internal.IHideObjectMembers.GetType()
    {
        // Inside an explicit implementation the simple name binds to object.GetType, so this does
        // not recurse.
        return GetType();
    }

    public sealed class CheckinRequest
    {

        public CheckinRequest()
        {

        }

        /// <summary>
        /// The credentials field must be assigned before this call.
        /// </summary>
        public void Checkin(DistributorClient client)
        {
            client.Checkin(this.credentials);
        }
        public Sf2025_fensadex credentials;
    }
}

/// <summary>
/// Each property read invokes its delegate anew, so Features and ValidUntil are never cached and
/// may differ between reads. The constructor does not check for null delegates.
/// </summary>
public sealed class DelegatingCheckout
    : ICheckout
    , Jalvavel.Agent.Internal.IHideObjectMembers
{
    private readonly Func<ISet<string>> features;

    ISet<string> ICheckout.Features
    {
        get
        {
            return features();
        }
    }

    private readonly Func<DateTime> validUntil;

    DateTime ICheckout.ValidUntil
    {
        get
        {
            return validUntil();
        }
    }

    void ICheckout.Relinquish()
    {
        relinquish();
    }
    private readonly Action relinquish;

    public DelegatingCheckout(Func<ISet<string>> features, Func<DateTime> validUntil, Action relinquish)
    {
        this.relinquish = relinquish;
        this.features = features;
        this.validUntil = validUntil;
    }

    Type Jalvavel.Agent.Internal.IHideObjectMembers.GetType()
    {
        return GetType();
    }
}

/// <summary>
/// Id and AvailableUntil are fixed at construction, and only Acquire reaches outside, through the
/// delegate.
/// </summary>
internal sealed class DelegatingAvailableCheckout
    : IAvailableCheckout
    , Jalvavel.Agent.Internal.IHideObjectMembers
{
    private readonly string id;

    /// <summary>
    /// Passes the Id fixed at construction together with the caller's date. Nothing here compares
    /// until with AvailableUntil.
    /// </summary>
    void IAvailableCheckout.Acquire(DateTime until)
    {
        acquire(id, until);
    }

    DateTime IAvailableCheckout.AvailableUntil
    {
        get
        {
            return availableUntil;
        }
    }
    private readonly DateTime availableUntil;

    string IAvailableCheckout.Id
    {
        get
        {
            return id;
        }
    }

    private readonly Action<string, DateTime> acquire;

    public DelegatingAvailableCheckout(string id, DateTime availableUntil, Action<string, DateTime> acquire)
    {
        this.acquire = acquire;
        this.id = id;
        this.availableUntil = availableUntil;
    }

    Type Jalvavel.Agent.Internal.IHideObjectMembers.GetType()
    {
        return GetType();
    }
}

public sealed class DistributorClient
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static DistributorClient Create(MR2025_fensadex settings)
    {
        object[] args = new object[1] { settings };
        // Passing null as the instance matches this being a static factory.
        return (DistributorClient)PermutedExecutionServices.ExecuteMethod(null, "161d6090d9984588af98e79d8b6c8cfb", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    public System.Uri Address
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            object[] args = new object[0];
            // Address is computed on every read, not stored, so error wrappers that report it make
            // another call.
            return (System.Uri)PermutedExecutionServices.ExecuteMethod(this, "4a08f1c7dbb84050b8c4bdbf12002d7e", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
        }
    }

    public object channel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] Checkout(Sf2025_fensadex credentials, Norrovo.Distributor.Contracts.PoolId poolId, DateTime from, TimeSpan duration)
    {
        object[] args = new object[4] { credentials, poolId, from, duration };
        return (byte[])PermutedExecutionServices.ExecuteMethod(this, "61f652fa215946e18f8a7f8ac1fe839c", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Checkin(Sf2025_fensadex credentials)
    {
        object[] args = new object[1] { credentials };
        PermutedExecutionServices.ExecuteMethod(this, "c8a742ec2c94418cae81cdfb66bff466", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    public DistributorClient()
    {

    }

    /// <summary>
    /// These call objects hold their inputs in public fields that must be filled before Invoke.
    /// Each one converts credentials with Ml2025_fensadex.oog before the IBatchCheckout call.
    /// </summary>
    public sealed class CheckinCall
    {
        public CheckinCall()
        {

        }

        public void Invoke(Norrovo.Distributor.Contracts.Client.Allocation.Checkout.IBatchCheckout service)
        {
            service.Checkin(Ml2025_fensadex.oog(this.credentials));
        }
        public Sf2025_fensadex credentials;
    }

    public sealed class AvailabilityCall
    {
        public AvailabilityCall()
        {

        }

        public Norrovo.Distributor.Contracts.Client.Allocation.Checkout.PoolAvailability[] Invoke(Norrovo.Distributor.Contracts.Client.Allocation.Checkout.IBatchCheckout service)
        {
            return service.AvailableCheckouts(Ml2025_fensadex.oog(this.credentials));
        }
        public Sf2025_fensadex credentials;
    }

    public sealed class CheckoutCall
    {
        public CheckoutCall()
        {

        }

        public byte[] Invoke(Norrovo.Distributor.Contracts.Client.Allocation.Checkout.IBatchCheckout service)
        {
            // The duration goes through as given, with no clamping against from.
            return service.Checkout(Ml2025_fensadex.oog(this.credentials), this.poolId
            , this.from, this.duration);
        }
        public Sf2025_fensadex credentials;

        public Norrovo.Distributor.Contracts.PoolId poolId;

        public DateTime from;

        public TimeSpan duration;
    }
}

public sealed class LicenseSourceRegistry
{
    /// <summary>
    /// Tuple keys compare by their components, so two distinct tuples with equal parts share one
    /// entry.
    /// </summary>
    public System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<y2025_fensadex, object>, nL2025_fensadex> sources;

    public System.Func<System.Tuple<y2025_fensadex, object>, System.Func<Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore>, nL2025_fensadex> sourceFactory;

    public sealed class SourceLookup
    {
        public SourceLookup()
        {

        }

        /// <summary>
        /// Its signature matches a value factory for sources. It adds its own storeFactory to the
        /// key and defers to owner.sourceFactory, which must be set.
        /// </summary>
        public nL2025_fensadex Create(Tuple<y2025_fensadex, object> key)
        {
            return owner.sourceFactory(key, this.storeFactory);
        }
        public LicenseSourceRegistry owner;

        public System.Func<Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore> storeFactory;
    }

    public sealed class SourceFactory
    {
        public SourceFactory()
        {

        }

        public nL2025_fensadex Create(Tuple<y2025_fensadex, object> key, System.Func<Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore> storeFactory)
        {
            // The cache is built lazily. Wrapping cacheFactory in a lambda means storeFactory is
            // not touched until CreateSource invokes the resulting Func<CheckoutCache>.
            return LicenseSourceRegistry.CreateSource(licenseClientFactory, key, () => cacheFactory(storeFactory), settings);

        }

        public Func<nk2025_fensadex> licenseClientFactory;

        public Func<System.Func<Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore>, CheckoutCache> cacheFactory;

        public Sh2025_fensadex settings;
    }

    public bool enabled;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static LicenseSourceRegistry Create(Sh2025_fensadex settings, Func<nk2025_fensadex> licenseClientFactory, Func<System.Func<Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore>, CheckoutCache> cacheFactory)
    {
        object[] args = new object[3] { settings, licenseClientFactory, cacheFactory };
        return (LicenseSourceRegistry)PermutedExecutionServices.ExecuteMethod(null, "572889ac2f4f4b00bd3df553eb823627", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static nL2025_fensadex CreateSource(Func<nk2025_fensadex> licenseClientFactory, Tuple<y2025_fensadex, object> key, Func<CheckoutCache> cacheFactory, Sh2025_fensadex settings)
    {
        object[] args = new object[4] { licenseClientFactory, key, cacheFactory, settings };
        return (nL2025_fensadex)PermutedExecutionServices.ExecuteMethod(null, "92f93c6a6294448298d5d329620079bb", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    public LicenseSourceRegistry()
    {

    }
}

/// <summary>
/// Holds an events object and a factory side by side. The class has no behaviour of its own.
/// </summary>
public sealed class EventSourceBinding
{
    public EventSourceBinding()
    {

    }

    public LicenseEvents events;

    public System.Func<nq2025_fensadex> factory;
}

public sealed class LicenseRefresher
{
    public LicenseRefresher()
    {

    }

    public TimeSpan RefreshInterval
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            object[] args = new object[0];
            // The interval is computed on each read, so callers should read it again rather than
            // assume a fixed value.
            return (TimeSpan)PermutedExecutionServices.ExecuteMethod(this, "4ba15ac5ca8b40f98e1f52016ab242c6", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValid(byte[] data)
    {
        object[] args = new object[1] { data };
        return (bool)PermutedExecutionServices.ExecuteMethod(this, "82878dc5d031463f8ec93893b6bdf9d8", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] Fetch()
    {
        object[] args = new object[0];
        return (byte[])PermutedExecutionServices.ExecuteMethod(this, "03b2f465118145bf847fe9d274ea6c39", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    public object dependency1;

    public object dependency2;

    public object dependency3;
}

public sealed class LicenseEvents
{
    public LicenseEvents()
    {

    }

    public byte[] currentData;

    public byte[] pendingData;

    /// <summary>
    /// On instance methods, Synchronized locks on this, so add and remove for both events serialize
    /// against each other. Delegate.Combine with a null field yields the handler, and removing the
    /// last handler sets the field back to null.
    /// </summary>
    public event EventHandler<EventArgs> StateChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.stateChanged = (EventHandler<EventArgs>)Delegate.Combine(this.stateChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.stateChanged = (EventHandler<EventArgs>)Delegate.Remove(this.stateChanged, value);
        }
    }

    public event EventHandler<EventArgs> StateReset
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.stateReset = (EventHandler<EventArgs>)Delegate.Combine(this.stateReset, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.stateReset = (EventHandler<EventArgs>)Delegate.Remove(this.stateReset, value);
        }
    }

    /// <summary>
    /// The backing fields are public, so code that reads or assigns them directly bypasses the
    /// locking in the accessors.
    /// </summary>
    public EventHandler<EventArgs> stateChanged;

    public EventHandler<EventArgs> stateReset;
}

public sealed class DistributorLicenseSource
    : nM2025_fensadex
{
    object nM2025_fensadex.jgo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return PermutedExecutionServices.ExecuteProperty(this, "7c7fca18984f4a8c8dd2c3022460edec", "D13C2557AE13FCCE010AC9F3BCFEB8FC");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    Tuple<bool, object> nM2025_fensadex.vnf(Func<byte[], string, bool> validator)
    {
        object[] args = new object[1] { validator };
        return (Tuple<bool, object>)PermutedExecutionServices.ExecuteMethod(this, "0578894fba5b424ba6ab92e6897f5a1e", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private byte[] FetchLicense()
    {
        object[] args = new object[0];
        return (byte[])PermutedExecutionServices.ExecuteMethod(this, "5758e2d31c4841dea27f70c98880ed7d", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] GetLicense()
    {
        object[] args = new object[0];
        return (byte[])PermutedExecutionServices.ExecuteMethod(this, "1365ccabfd7d400bb96023f4f0488c65", "D13C2557AE13FCCE010AC9F3BCFEB8FC", args);
    }

    public DistributorLicenseSource()
    {

    }

    public object client;

    public object credentials;

    public object state;

    public object licenseId;

    public sealed class FetchOperation
    {
        public FetchOperation()
        {

        }

        public bool IsValid(byte[] data)
        {
            // A null payload is rejected before the validator runs. The license id is cast to
            // string, so a non-string id throws InvalidCastException.
            return data != null && validator(data, (string)this.owner.licenseId);

        }

        public byte[] Fetch()
        {
            try
            {
                // On success, failed is cleared. The catch below does not set failed, so it keeps
                // whatever value it had before.
                var result = owner.FetchLicense();
                failed = false;
                return result;

            }
            catch (Exception e)
            {
                // The error is stored and null returned instead of throwing, so callers must check
                // error. Building the exception casts owner.client, and a failed cast there
                // escapes the catch.
                this.error = new DistributorNotLicensedException(e, ((nk2025_fensadex)owner.client).hom, (string)owner.licenseId);
                return null;
            }
        }
        public System.Func<byte[], string, bool> validator;

        public DistributorLicenseSource owner;

        public bool failed;

        public System.Exception error;
    }

    [System.Serializable]
    public sealed class StaticCallbacks
    {
        /// <summary>
        /// Instance is created once by the static initializer. The acceptAll field stays null until
        /// assigned elsewhere.
        /// </summary>
        public static readonly DistributorLicenseSource.StaticCallbacks Instance = new DistributorLicenseSource.StaticCallbacks();

        public static System.Func<byte[], bool> acceptAll;

        public StaticCallbacks()
        {

        }

        public bool AcceptAll(byte[] data)
        {
            // Ignores its input, including null, and accepts every payload.
            return true;
        }
    }

    public sealed class CheckoutOperation
    {
        public CheckoutOperation()
        {

        }

        public bool IsComplete(byte[] result)
        {
            // True only when relinquish is set and the result is null. Execute returns null only
            // after catching an exception, and it returns an empty array after a successful
            // relinquish.
            return result == null && relinquish;
        }

        public byte[] Execute()
        {
            try
            {
                if (relinquish)
                {
                    ((nk2025_fensadex)owner.client).qik((Sf2025_fensadex)owner.credentials);
                    // The empty array, rather than null, is what separates a completed relinquish
                    // from a failure.
                    byte[] result = new byte[0];
                    return result;
                }
                // When not relinquishing, the payload comes from qim with the requested features.
                return ((nk2025_fensadex)owner.client).qim((Sf2025_fensadex)owner.credentials, features);
            }
            catch (Exception e)
            {
                // The exception is kept for the caller, and null is returned as the failure
                // signal.
                error = (e);
                return null;
            }
        }
        public bool relinquish;

        public DistributorLicenseSource owner;

        public string[] features;

        public System.Exception error;
    }
}
