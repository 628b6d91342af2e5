/*
 * Binds an agent context to one permutation id and defers all work to callbacks. Create wires
 * those callbacks to the shared registry through one Lazy per host, which fetches or creates the
 * permutation's scope on first use. Configure and the configured check go straight to the registry
 * instead. A permutation counts as configured once the registry holds any entry for its id, so
 * Configure must run before anything forces the scope. Reading VendorName, ToString, Resolve or
 * GetAnchorContext registers a default entry, and after that Configure throws.
 */
using System;
using System.Reflection;
using Jalvavel.Agent;
using Jalvavel.Agent.Configuration;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Internal.Contexts;

internal sealed class AgentContextHost : IAgentContext, IHideObjectMembers, IExtensionServiceResolver {
    /// <summary>
    /// Runs the name loader on first read only; with the default thread-safety mode of Lazy,
    /// concurrent first reads share one evaluation.
    /// </summary>
    private readonly Lazy<string> _lazyVendorName;
    private readonly string _permutationId;
    private readonly Func<Tuple<string, string>, IAgentContext, IProductContext> _productContextLoader;
    private readonly Action<Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase>> _configureLoader;
    /// <summary>
    /// Evaluated on every call rather than cached, because the registry entry can appear after this
    /// host is built.
    /// </summary>
    private readonly Func<bool> _isConfiguredLoader;
    private readonly Lazy<IExtensionServiceResolver> _extensionServicesLoader;
    private readonly Func<IAnchorContext> _anchorLoader;

    private AgentContextHost(string permutationId, Func<bool> isConfiguredLoader,
        Func<Tuple<string, string>, IAgentContext, IProductContext> productContextLoader, Func<IAnchorContext> anchorLoader,
        Func<string> nameLoader, Action<Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase>> configureLoader,
        Func<IExtensionServiceResolver> extensionServicesLoader) {
        _extensionServicesLoader = new Lazy<IExtensionServiceResolver>(extensionServicesLoader);
        _isConfiguredLoader = isConfiguredLoader;
        _configureLoader = configureLoader;
        _productContextLoader = productContextLoader;
        _anchorLoader = anchorLoader;
        _permutationId = permutationId;
        _lazyVendorName = new Lazy<string>(nameLoader);
    }

    /// <summary>
    /// All loaders share permutationEntryLazy, so the registry lookup happens at most once per
    /// host; a second host for the same id does its own lookup but GetOrAdd hands back the same
    /// registry entry.
    /// </summary>
    internal static IAgentContext Create(AgentContextsInternal nAgentContextMap, string permutationId, Assembly associatedAssembly) {
        var permutationEntryLazy = new Lazy<IProductScope>(() => nAgentContextMap.GetOrCreate(permutationId, associatedAssembly));
        // The cast throws InvalidCastException if the registered scope does not also implement
        // IExtensionServiceResolver.
        Func<IExtensionServiceResolver> extensionServicesLoader = () => (IExtensionServiceResolver) permutationEntryLazy.Value;
        return new AgentContextHost(permutationId, () => nAgentContextMap.Contains(permutationId),
            (productInfo, pctx) => new ProductContext2(configure => permutationEntryLazy.Value.Customize(productInfo, configure),
                productInfo,
                () => permutationEntryLazy.Value.GetActivator(productInfo),
                () => permutationEntryLazy.Value.GetLicenses(productInfo),
                () => permutationEntryLazy.Value.GetStores(productInfo),
                extensionServicesLoader
                ),
            () => permutationEntryLazy.Value.GetAnchorContext(),
            () => permutationEntryLazy.Value.GetPermutationContext(permutationId).FetchVendorName(),
            configFunc => nAgentContextMap.Configure(permutationId, configFunc, associatedAssembly),
            extensionServicesLoader);
    }

    #region IAgentContext Members
    string IAgentContext.PermutationId {
        get { return _permutationId; }
    }
    string IAgentContext.VendorName {
        get { return _lazyVendorName.Value; }
    }

    /// <summary>
    /// Builds a new ProductContext2 on every call, handing it loader delegates rather than
    /// instances, all keyed by the (productName, productVersion) tuple.
    /// </summary>
    IProductContext IAgentContext.ProductContextFor(string productName, string productVersion) {
        if (productName == null) throw new ArgumentNullException("productName");
        if (productVersion == null) throw new ArgumentNullException("productVersion");

        // Requires a registry entry for this id; the Contains check itself does not create one.
        if (!IsConfigured()) {
            throw new InvalidOperationException(ToString() +
                " has not yet been configured. Please ensure the relevant Configure() method has been called prior to attempting to use other methods.");
        }

        return _productContextLoader(Tuple.Create(productName, productVersion), this);
    }
    internal bool IsConfigured() {
        return _isConfiguredLoader();
    }

    /// <summary>
    /// The Contains check and the later registration are separate steps; if another thread
    /// registers in between, Register's TryAdd rejects this entry, disposes it and throws as well.
    /// </summary>
    void IAgentContext.Configure(Func<IAgentCommenceConfigurationPhase, IAgentCompletedConfigurationPhase> composer) {
        if (IsConfigured()) {
            throw new InvalidOperationException(
                "Configure may only be called once in the lifetime of " + ToString() +
                ".\r\n\r\nTypical reasons for this include:\r\n" +
                "1) you've called Configure() multiple times in your code.\r\n" +
                "2) you've triggered default initialization unintentionally by attempting to run Licensed code prior to running the Configure() sequence which is reporting this problem. \r\n" +
                "3) your configuration code is inadvertently triggering Licensed code or otherwise accessing IAgentContext or IProductContext in the course of your Configure sequence (which default-initializes which leads to this being considered a re-Configuration).\r\n\r\n" +
                "Solutions are as follows respectively:" +
                "\r\n1) As the configuration is Frozen once applied, such calls would be either redundant or ambiguous and hence are not permitted. To ensure you only Configure once, you'll need to have an appropriate mechanism in place to ensure this. One such technique is to include the call in a static constructor. Typically one of the SoftwarePotential.Configuration NuGet packages will offer such a mechanism." +
                "\r\n2) The system will default-configure if you do not have a Configure() call in your system. This is sufficient to run code which is Protected but not Licensed (i.e. marked [Protect]). If you are intending to require a License for any code in your system, you need to prevent this implicit null configuration by ensuring Configure() is called [by you] ASAP on Application startup (or at a minimum before you attempt to run [Protect]ed or Licensed code). If you are using the SoftwarePotential.Configuration package, you should call SpAgent.Configuration.VerifyStoresInitialized() at the start of your Main() or equivalent. This ensures the Configure() call is triggered correctly." +
                "\r\n3) Ensure you do not add Licensing or Protection attributes or attempt to access any IProductContext or IAgentContext methods or properties in your Configuration code e.g. Protecting (or even using Sp.Agent.Product.Name in logging code before) your call to Configure() can cause this effect.");
        }

        // Builds the configuration from composer and registers it under this id in the registry.
        _configureLoader(composer);
    }
    #endregion

    /// <summary>
    /// Reading the vendor name here forces the scope, so formatting a host that has no registry
    /// entry registers a default entry for its id.
    /// </summary>
    public override string ToString() {
        return "AgentContext( Vendor='" + _lazyVendorName.Value + "'; PermutationId='" + _permutationId + "')";
    }

    /// <summary>
    /// The first call forces the scope lookup; an exception from that lookup is cached by Lazy and
    /// rethrown on later calls.
    /// </summary>
    T IExtensionServiceResolver.Resolve<T>(string extensionName) {
        return _extensionServicesLoader.Value.Resolve<T>(extensionName);
    }

    /// <summary>
    /// Not cached here; each call runs the loader, which returns the scope's own lazily created
    /// anchor context.
    /// </summary>
    internal IAnchorContext GetAnchorContext() {
        return _anchorLoader();
    }

    Type IHideObjectMembers.GetType() {
        return GetType();
    }
}
