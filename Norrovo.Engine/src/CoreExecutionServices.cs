/*
 * Exposes an execution service through MEF composition and hands each of its operations to
 * PermutedExecutionServices.ExecuteMethod, passing the instance (null for the static reset), an
 * identifier string, the tag "fensadex" and the call's arguments as an object array in parameter
 * order. Composition calls the importing constructor, which runs Initialize with the imported
 * stores and options before any other member can be used. The nested InitializationClosure carries
 * options, assembly, context and store identifiers, and reads owner.storeSource to find a single
 * configuration store. StoreSelectors supplies the filter that closure uses, cached in static
 * delegate fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

/// <summary>
/// Composition finds this part under the contract name "ICoreExecutionServices"; callers that
/// filter exports by the "PermutationId" metadata key see the value given here.
/// </summary>
[ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[Export("ICoreExecutionServices", typeof(object))]
public sealed class CoreExecutionServices : Jalvavel.Agent.Internal.CoreServices.ICoreExecutionServices, System.IDisposable {

    /// <summary>
    /// NoInlining keeps the JIT from inlining this method, so it always runs as its own stack
    /// frame; the result is whatever ExecuteMethod returns, passed back untyped.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object ExecuteMethod(Norrovo.Engine.Execution.Internal.IExecutionEngineParams invocationParameters, Guid methodId, bool includeEmbeddedLicense, Tuple<string, string, string> productId, System.Collections.ObjectModel.ReadOnlyCollection<Guid> storeTypeIds, string assemblyId, System.Reflection.Assembly assembly, int permutationRevision)
    {
        return Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "abaf0f68dd4a4feaaa0d3f11e62c0012", "fensadex", new object[] { invocationParameters, methodId, includeEmbeddedLicense, productId, storeTypeIds, assemblyId, assembly, permutationRevision }, null, null);
    }

    /// <summary>
    /// The optional imports use AllowDefault, so disableEmbeddedLicenses and options arrive as null
    /// when no matching export exists, instead of composition failing; customStores is empty when
    /// no "ICustomStore" exports are present.
    /// </summary>
    [ImportingConstructor]
    public CoreExecutionServices([ImportMany("ICustomStore")] IEnumerable<Lazy<object, Dictionary<string,object>>> customStores, [Import("DisableEmbeddedLicenses", AllowDefault=true)] object disableEmbeddedLicenses, [Import("ch", AllowDefault=true)] object options)
    {
       Initialize(customStores, disableEmbeddedLicenses, options);
    }

    /// <summary>
    /// The array order (customStores, disableEmbeddedLicenses, options) must match what the handler
    /// for this identifier expects, because arguments are passed by position only.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Initialize(IEnumerable<Lazy<object, Dictionary<string,object>>> customStores, object disableEmbeddedLicenses, object options)
    {
        object[] arguments = {customStores, disableEmbeddedLicenses, options};
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "b6c76f7806a8419682e14862cbf4ddcc", "fensadex", arguments, null, null);
    }

    /// <summary>
    /// Conditional removes every call to this method from the calling code unless
    /// TRACE_EmbeddedLicenses is defined where that code is compiled, so trace messages cost
    /// nothing in normal builds.
    /// </summary>
    [Conditional("TRACE_EmbeddedLicenses")]
    private static void Trace(string message)
    {
    }

    /// <summary>
    /// Passes null as the instance because the method is static, so the handler gets no object to
    /// work on and only an empty argument array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ResetState()
    {
        object[] arguments = {};
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "ac560f50808d41c4aea6dd7a623b0382", "fensadex", arguments, null, null);
    }

    /// <summary>
    /// Dispose is implemented explicitly, so it is reachable only through an IDisposable reference,
    /// for example a using block or the container releasing the part.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void System.IDisposable.Dispose()
    {
        object[] arguments = {};
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "717085c21ede4f708d642810398c78b6", "fensadex", arguments, null, null);
    }

    public object options;

    public f2025_fensadex storeSource;

    public bool flag;

    public object primary;

    public object secondary;

    public static bool staticFlag;

    /// <summary>
    /// Holds the values that the lookups below need: options, assembly and context feed the
    /// embedded-entry enumeration, while storeIds, context and the owner's storeSource feed the
    /// configuration store search.
    /// </summary>
    public sealed class InitializationClosure
    {
        public po2025_fensadex options;
        public System.Reflection.Assembly assembly;
        public y2025_fensadex context;
        public System.Lazy<co2025_fensadex> lazyStore;
        public CoreExecutionServices owner;
        public System.Collections.ObjectModel.ReadOnlyCollection<System.Guid> storeIds;
        public System.Func<x2025_fensadex, Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore> storeSelector;
        public InitializationClosure()
        {
        }
        /// <summary>
        /// ToArray runs c2025_fensadex.cdk once, when this is called, and stores its results, so
        /// callers can enumerate the returned array many times without running cdk again; the name
        /// argument is not passed on.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>> EnumerateEmbedded(string name)
        {
            return System.Linq.Enumerable.ToArray<System.Tuple<System.Func<cB2025_fensadex, bool>, System.Collections.Generic.IEnumerable<LicenseEntry>>>(c2025_fensadex.cdk(options, assembly, context));
        }
        /// <summary>
        /// The first call runs the Lazy factory; later calls return the same cached value without
        /// running it again.
        /// </summary>
        public co2025_fensadex GetStore()
        {
            return lazyStore.Value;
        }
        /// <summary>
        /// Takes the stores that ZS2025_fensadex.otv yields, keeps only those that pass
        /// IsMatchingStore and converts each with ToConfigurationStore. SingleOrDefault returns
        /// null when none remain and throws InvalidOperationException when two or more remain. Both
        /// delegates are created on the first call and then reused, one in a static field and one
        /// in an instance field.
        /// </summary>
        public Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore FindConfigurationStore()
        {
            return System.Linq.Enumerable.SingleOrDefault<Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore>(System.Linq.Enumerable.Select<x2025_fensadex, Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore>(System.Linq.Enumerable.Where<x2025_fensadex>(ZS2025_fensadex.otv(owner.storeSource, storeIds, context), StoreSelectors.storeFilter ?? (StoreSelectors.storeFilter = new System.Func<x2025_fensadex, bool>(StoreSelectors.Instance.IsMatchingStore))), storeSelector ?? (storeSelector = new System.Func<x2025_fensadex, Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore>(ToConfigurationStore))));
        }
        /// <summary>
        /// Bound to storeSelector as a method group, so its signature must stay
        /// Func&lt;x2025_fensadex, IInternalConfigurationStore&gt;.
        /// </summary>
        internal Jalvavel.Agent.Storage.Internal.IInternalConfigurationStore ToConfigurationStore(x2025_fensadex store)
        {
            return Zk2025_fensadex.adk(store, context);
        }
    }

    /// <summary>
    /// A single shared Instance provides the methods behind the static delegate fields, so the
    /// delegates are created once per process rather than once per query.
    /// </summary>
    [Serializable]
    public sealed class StoreSelectors
    {
        public StoreSelectors()
        {
        }
        public System.Collections.Generic.IEnumerable<x2025_fensadex> GetChildStores(C2025_fensadex container)
        {
            return container.EnumerateChildStores();
        }
        /// <summary>
        /// A store passes the filter only when its runtime type is B2025_fensadex or derives from
        /// it; a null store gives false.
        /// </summary>
        internal bool IsMatchingStore(x2025_fensadex store)
        {
            return store is B2025_fensadex;
        }
        public static readonly StoreSelectors Instance = new StoreSelectors();
        public static System.Func<C2025_fensadex, System.Collections.Generic.IEnumerable<x2025_fensadex>> childStoresSelector;
        /// <summary>
        /// Starts null and is filled the first time FindConfigurationStore runs; there is no lock,
        /// so two threads racing here each create an equal delegate and the last assignment wins.
        /// </summary>
        public static System.Func<x2025_fensadex, bool> storeFilter;
    }
}
