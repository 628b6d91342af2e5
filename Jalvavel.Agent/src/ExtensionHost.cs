/*
 * Holds one permutation's services. It builds a plugin service host from the agent configuration's
 * metadata plus a "cfg" callback that yields each product's metadata, then creates per-product
 * license queries, activators and stores from that host's core services. Product settings sit in a
 * dictionary keyed by (name, version); Customize must add a product's entry before anything asks
 * for its metadata, because a lookup inserts defaults and a later Customize then throws.
 * Execution, permutation and anchor services are built once on first use, while license, activator
 * and store objects are built anew on each request. Dispose releases the service host.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Jalvavel.Agent.Activation;
using Jalvavel.Agent.Configuration.Product;
using Jalvavel.Agent.Internal.Contexts;
using Jalvavel.Agent.Internal.Contexts.Permutations;
using Jalvavel.Agent.Internal.CoreServices;
using Jalvavel.Agent.Storage;

internal class ExtensionHost : IProductScope, IDisposable, IExtensionServiceResolver {
    /// <summary>
    /// Source of every core service used below; owned here and disposed in Dispose.
    /// </summary>
    private readonly PluginServiceHost _readOnlyCoreServicesParams;
    private readonly Lazy<IExecutionDispatcher> _lazyCoreExecutableService;
    private readonly Lazy<IPermutationContext> _lazyPermuteService;

    private readonly Func<Tuple<string, string>, IStoreLicenses> _genStorageEntry;

    private readonly Func<Tuple<string, string>, LicenseQueries> _genLicenseEntry;

    private readonly Func<Tuple<string, string>, IActivateLicenses> _genProtectEntry;

    /// <summary>
    /// Created with concurrency level 1 and initial capacity 1; it is still thread-safe, with a
    /// single lock.
    /// </summary>
    private readonly ConcurrentDictionary<Tuple<string, string>, IProductData>
        _proEntries;

    private readonly Lazy<IAnchorContext> _lazyAnchorContext;

    internal ExtensionHost(string permutationStamp, Assembly associatedAssembly, IProductData configuration) {
        // Prepare readonly extension services params.
        var paramsForAgentExtensionServices =
            new Tuple<string, object>[]
                {
                    Tuple.Create<string, object>(
                        "cfg", (Func<Tuple<string, string>, ReadOnlyCollection<Tuple<string, object>>>)(productInfo =>
                                                                                                        GetOrCreateProductConfiguration(productInfo).Metadata))
                };

        // compose the service registry passing in the extra data as if everything has been 'merged'.
        _readOnlyCoreServicesParams = new PluginServiceHostFactory().Create(permutationStamp, associatedAssembly,
            configuration.Metadata.Concat(paramsForAgentExtensionServices));

        _lazyPermuteService = new Lazy<IPermutationContext>(
            () => new PermutationContext(_readOnlyCoreServicesParams.GetService<ICorePermutationServices>()));
        _genStorageEntry = pi => new StoreLicenses(configuration.ProductIds, _readOnlyCoreServicesParams.GetService<ICoreStorageServices>(),
            BuildKey(pi));
        _lazyCoreExecutableService = new Lazy<IExecutionDispatcher>(() => new ExecutionProvider(configuration.ProductIds,
            _readOnlyCoreServicesParams.GetService<ICoreExecutionServices>()));
        _genLicenseEntry = pi => new LicenseQueries(configuration.ProductIds, _readOnlyCoreServicesParams.GetService<ICoreLicensingServices>(),
            BuildKey(pi));

        // Each activator installs activated blobs through a freshly built store for the same
        // product, so activation writes go to that product's storage.
        _genProtectEntry =
            pi =>
                new LicenseActivator(blob => _genStorageEntry(pi).Install(blob), configuration.ProductIds,
                    _readOnlyCoreServicesParams.GetService<ICoreActivationServices>(), BuildKey(pi));

        _lazyAnchorContext = new Lazy<IAnchorContext>(
            () => new AnchorContextAdapter(_readOnlyCoreServicesParams.GetService<ICoreAnchoringServices>()));

        // now compose our productEntries collection.
        _proEntries = new ConcurrentDictionary<Tuple<string, string>, IProductData>(
            1, 1);
    }

    /// <summary>
    /// TryAdd also fails when a default entry already exists from an earlier metadata lookup for
    /// this product, so customization must come first.
    /// </summary>
    void IProductScope.Customize(Tuple<string, string> productInfo,
        Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase> configure) {
        if (!_proEntries.TryAdd(productInfo, ProductConfigurationFactory.ToProductConfiguration(configure))) {
            throw new InvalidOperationException("Cannot re-Customize for Product: " + productInfo +
                "; Please ensure you apply your customizations only once, at startup.");
        }
    }

    internal IExecutionDispatcher ExecutionProvider {
        get { return _lazyCoreExecutableService.Value; }
    }

    /// <summary>
    /// By default, default configure using product-specific defaults unless someone explicitly calls Customize() on a given product.
    /// </summary>
    /// <returns></returns>
    private IProductData GetOrCreateProductConfiguration(Tuple<string, string> productInfo) {
        // Under contention GetOrAdd may run the factory more than once but keeps a single stored
        // value, so every caller sees the same configuration.
        return _proEntries.GetOrAdd(productInfo, pi => CreateDefaultProductConfiguration());
    }

    private static IProductData CreateDefaultProductConfiguration() {
        return ProductConfigurationFactory.ToProductConfiguration(phase => ProductCompletionExtensions.CompleteActivationWithDefaults(phase));
    }

    /// <summary>
    /// For vendor "V" and product ("Prod", "1.0") the key is ("V", "Prod", "1.0"); the vendor name
    /// comes from the lazily built permutation context, so building the first key triggers that
    /// fetch.
    /// </summary>
    internal Tuple<string, string, string> BuildKey(Tuple<string, string> productInfo) {
        return Tuple.Create(_lazyPermuteService.Value.FetchVendorName(), productInfo.Item1, productInfo.Item2);
    }

    public void Dispose() {
        _readOnlyCoreServicesParams.Dispose();
    }

    /// <summary>
    /// Returns the one context of this host; the id argument does not select among contexts.
    /// </summary>
    IPermutationContext IProductScope.GetPermutationContext(string permutationId) {
        return _lazyPermuteService.Value;
    }

    LicenseQueries IProductScope.GetLicenses(Tuple<string, string> productInfo) {
        return _genLicenseEntry(productInfo);
    }

    IActivateLicenses IProductScope.GetActivator(Tuple<string, string> productInfo) {
        return _genProtectEntry(productInfo);
    }

    IStoreLicenses IProductScope.GetStores(Tuple<string, string> productInfo) {
        return _genStorageEntry(productInfo);
    }

    IAnchorContext IProductScope.GetAnchorContext() {
        return _lazyAnchorContext.Value;
    }

    /// <summary>
    /// Resolution goes straight to the service host, with no per-host caching of resolved services.
    /// </summary>
    T IExtensionServiceResolver.Resolve<T>(string extensionName) {
        return _readOnlyCoreServicesParams.ResolveExtensionService<T>(extensionName);
    }
}
