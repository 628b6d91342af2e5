/*
 * Holds one product's name and version and defers building its services. Activation, license
 * queries and stores each come from a factory that runs on first access through Lazy. The same
 * LicenseQueries instance answers Licenses, Features and LocalFeatures. Configure and extension
 * resolution are forwarded to delegates supplied at construction. The resolver delegate runs on
 * every Resolve call, so the resolver it returns is not cached.
 */
using System;

using Jalvavel.Agent;
using Jalvavel.Agent.Activation;
using Jalvavel.Agent.Configuration.Product;
using Jalvavel.Agent.Internal;
using Jalvavel.Agent.Internal.Contexts;
using Jalvavel.Agent.Licensing;
using Jalvavel.Agent.Storage;

internal class ProductContext2 : IProductContext, IHideObjectMembers, IExtensionServiceResolver {
    private readonly Lazy<IActivateLicenses> _activation;
    private readonly Lazy<LicenseQueries> _information;
    private readonly Lazy<IStoreLicenses> _stores;
    private readonly string _productName;
    private readonly string _productVersion;

    /// <summary>
    /// Receives the caller's compose function unchanged; this class never applies it itself.
    /// </summary>
    private readonly Action<Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase>> _configureDelegate;
    private readonly Func<IExtensionServiceResolver> _resolverAccessor;

    void IProductContext.Configure(Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase> compose) {
        _configureDelegate(compose);
    }

    public ProductContext2(Action<Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase>> configure
                            , Tuple<string, string> productNameAndVersion
                            , Func<IActivateLicenses> activation
                            , Func<LicenseQueries> information
                            , Func<IStoreLicenses> stores
                            , Func<IExtensionServiceResolver> resolver) {
        _resolverAccessor = resolver;
        _configureDelegate = configure;
        // productNameAndVersion must be non-null: Item1 is read as the name and Item2 as the
        // version.
        _productName = productNameAndVersion.Item1;
        _productVersion = productNameAndVersion.Item2;
        // These Lazy instances use the default thread-safe mode. Each factory runs at most once,
        // even under concurrent first access. If a factory throws, that exception is cached and
        // rethrown on every later access.
        _activation = new Lazy<IActivateLicenses>(activation);
        _information = new Lazy<LicenseQueries>(information);
        _stores = new Lazy<IStoreLicenses>(stores);
    }

    string IProductContext.ProductName { get { return _productName; } }

    string IProductContext.ProductVersion { get { return _productVersion; } }

    IActivateLicenses IProductContext.Activation { get { return _activation.Value; } }

    IQueryLicenses IProductContext.Licenses { get { return _information.Value; } }

    IQueryFeatures IProductContext.Features { get { return _information.Value; } }

    IQueryLocalFeatures IProductContext.LocalFeatures { get { return _information.Value; } }

    IStoreLicenses IProductContext.Stores { get { return _stores.Value; } }

    /// <summary>
    /// For example, name 'X' and version '1.0' give ProductContext( Name='X'; Version='1.0').
    /// </summary>
    public override string ToString() {
        return "ProductContext"
                + "( Name='" + _productName + "'"
                + "; Version='" + _productVersion + "')";
    }

    TExpectedService IExtensionServiceResolver.Resolve<TExpectedService>(string extensionName) {
        // The accessor is called again for each Resolve, then the lookup is delegated to whatever
        // resolver it returns.
        return _resolverAccessor().Resolve<TExpectedService>(extensionName);
    }

    Type IHideObjectMembers.GetType() {
        return GetType();
    }
}
