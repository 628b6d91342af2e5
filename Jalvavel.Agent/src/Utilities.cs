/*
 * Builds MEF composition containers from assemblies and directory/search-pattern pairs given by an
 * IAssemblyProvider, resolves one export per contract, and turns resolution failures into
 * descriptive exceptions; it also reads embedded resource bytes. PluginServiceHostFactory creates
 * a PluginServiceHost, which wraps a CompositionHost whose container is built lazily on the first
 * Resolve. Assembly catalogs are narrowed to exports whose PermutationId metadata matches the
 * host's id; directory catalogs are added unfiltered. When resolution fails, GetRequiredExport
 * checks directory-loaded files for assemblies refused by security zone policy, and
 * PluginServiceHost picks its exception type from the "Blocked" message prefix. HeaderLoader reads
 * a manifest resource through ResourceLoader and ResourceNameMapper and passes the bytes to
 * AnchorRecord.Read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;

/// <summary>
/// Supplies exactly one assembly and no directory pairs, so a CompositionHost built on it gets a
/// single PermutationId-filtered AssemblyCatalog.
/// </summary>
internal class SingleAssemblySource : IAssemblyProvider
{
    private readonly Assembly _assembly;

    public SingleAssemblySource(Assembly assembly)
    {
        _assembly = assembly;
    }

    IEnumerable<Assembly> IAssemblyProvider.GetAssemblies()
    {
        yield return _assembly;
    }

    IEnumerable<Tuple<string, string>> IAssemblyProvider.GetProductCredentials()
    {
        yield break;
    }
}

/// <summary>
/// Supplies no assemblies, only directory/pattern pairs that CompositionHost turns into
/// DirectoryCatalogs. They are yielded in this order: base directory, each relative search path,
/// this assembly's directory, then the thrower's directory.
/// </summary>
internal class ProbingPathSource : IAssemblyProvider
{
    /// <summary>
    /// Passed to AssemblyNames.BuildAssemblyPattern; the resulting pattern is shared by every
    /// yielded directory.
    /// </summary>
    private readonly string _problematicTypeFQN;
    /// <summary>
    /// May be null, in which case its directory is not probed.
    /// </summary>
    private readonly Assembly _thrower;

    public ProbingPathSource(string problematicTypeFQN, Assembly thrower)
    {
        _thrower = thrower;
        _problematicTypeFQN = problematicTypeFQN;
    }

    IEnumerable<Assembly> IAssemblyProvider.GetAssemblies()
    {
        yield break;
    }

    IEnumerable<Tuple<string, string>> IAssemblyProvider.GetProductCredentials()
    {
        // Computed once when enumeration starts and captured by the local Map function, so every
        // pair carries the same pattern.
        var searchPattern = AssemblyNames.BuildAssemblyPattern(_problematicTypeFQN);
        var domain = AppDomain.CurrentDomain;
        string baseDirectory;
        // If reading BaseDirectory is denied, the sequence ends empty and none of the later
        // directories are probed either.
        try
        {
            baseDirectory = domain.BaseDirectory;
        }
        catch(SecurityException) { yield break; }
        yield return Map(baseDirectory);

        var relativeSearchPath = domain.RelativeSearchPath;
        // RelativeSearchPath can be relative to the base directory and can hold more than one
        // path separated by semicolons; each is resolved against the base directory.
        if(relativeSearchPath != null)
        {
            // RemoveEmptyEntries drops stray separators, so "bin;;lib" gives two paths rather than
            // three.
            foreach(var path in relativeSearchPath.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return Map(System.IO.Path.Combine(baseDirectory, path));
            }
        }

        // CodeBase is a URI string; LocalPath converts it to a file-system path before the
        // directory is taken.
        var codeBaseSelf = new Uri(typeof(ProbingPathSource).Assembly.CodeBase).LocalPath;
        var directorySelf = System.IO.Path.GetDirectoryName(codeBaseSelf);
        yield return Map(directorySelf);

        if(_thrower != null)
        {
            var codeBase = new Uri(_thrower.CodeBase).LocalPath;
            var directory = System.IO.Path.GetDirectoryName(codeBase);
            yield return Map(directory);
        }

        // Trimming the trailing separator makes "C:\app\" and "C:\app" equal, so the structural
        // equality of Tuple lets Distinct in CompositionHost drop repeats, such as when the base
        // directory and this assembly's directory are the same.
        Tuple<string, string> Map(string directory)
        {
            var directoryTrimmed = directory.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            return Tuple.Create(directoryTrimmed, searchPattern);
        }
    }
}

/// <summary>
/// Owns one lazily created container; constructing and disposing without ever calling Resolve never
/// builds or touches any catalog.
/// </summary>
internal class CompositionHost : IDisposable
{
    private readonly string _permutationId;
    private readonly Lazy<CompositionContainer> _container;

    public CompositionHost(string permutationId, IEnumerable<Tuple<string, object>> injectIntoContainer, IAssemblyProvider exceptionResolver)
    {
        _permutationId = permutationId;
        // With the default Lazy mode, the factory runs once even under concurrent Resolve calls,
        // and an exception it throws is cached and rethrown on later accesses.
        _container = new Lazy<CompositionContainer>(delegate
        {
            // Only assembly catalogs pass through Filter; directory catalogs and injected values
            // are not narrowed by PermutationId.
            var catalogs = exceptionResolver.GetAssemblies()
                .Select(a => Filter(new AssemblyCatalog(a)));
            // Distinct removes identical directory/pattern pairs so the same folder is not
            // cataloged twice.
            var directoryCatalogs = exceptionResolver.GetProductCredentials()
                .Distinct()
                .Select(p => new DirectoryCatalog(p.Item1, p.Item2));
            var aggregatedCatalogs = new
                AggregateCatalog(catalogs.Concat(directoryCatalogs));
            var container = new CompositionContainer(aggregatedCatalogs);

            // Each pair is exported under the contract name in Item1, alongside whatever the
            // catalogs provide.
            foreach (var item in injectIntoContainer)
            {
                container.ComposeExportedValue(item.Item1, item.Item2);
            }

            return container;
        });
    }

    private ComposablePartCatalog Filter(ComposablePartCatalog catalog)
    {
        return catalog.FilterExports(ex => ReferencesSelf(ex));
    }

    /// <summary>
    /// An export is kept only when it has "PermutationId" metadata that matches this host's id
    /// ordinally; exports without that key are dropped.
    /// </summary>
    private bool ReferencesSelf(ExportDefinition export)
    {
        object value;
        return export.Metadata.TryGetValue("PermutationId", out value) && ((string)value).Equals(_permutationId, StringComparison.Ordinal);
    }

    /// <summary>
    /// The first call builds the container; GetRequiredExport wraps any failure in
    /// InvalidOperationException.
    /// </summary>
    public T Resolve<T>()
    {
        return _container.Value.GetRequiredExport<T>();
    }

    public void Dispose()
    {
        if (_container.IsValueCreated)
        {
            _container.Value.Dispose();
        }
    }
}

internal static class CatalogExtensions
{
    /// <summary>
    /// Wraps the catalog rather than copying it; filtering happens each time exports are queried.
    /// </summary>
    public static ComposablePartCatalog FilterExports(this ComposablePartCatalog catalog, Func<ExportDefinition, bool> filter)
    {
        return new FilteredCatalog(catalog, filter);
    }

    private class FilteredCatalog : FilteringHelpers.FilteredCatalogBase
    {
        private readonly Func<ExportDefinition, bool> _filter;

        public FilteredCatalog(ComposablePartCatalog catalog, Func<ExportDefinition, bool> filter) : base(catalog)
        {
            _filter = filter;
        }

        /// <summary>
        /// Both the supplied filter and the base rule must accept the export.
        /// </summary>
        protected override bool IsExportIncluded(ExportDefinition export)
        {
            return _filter(export) && base.IsExportIncluded(export);
        }
    }

    internal static class FilteringHelpers
    {
        /// <summary>
        /// Parts pass through unchanged from the inner catalog; only GetExports results are
        /// narrowed. InnerCatalog is exposed so CompositionExtensions can unwrap it for
        /// diagnostics.
        /// </summary>
        public abstract class FilteredCatalogBase : ComposablePartCatalog
        {
            private readonly ComposablePartCatalog _innerCatalog;

            public ComposablePartCatalog InnerCatalog
            {
                get { return _innerCatalog; }
            }

            public FilteredCatalogBase(ComposablePartCatalog innerCatalog)
            {
                _innerCatalog = innerCatalog;
            }

            public override IQueryable<ComposablePartDefinition> Parts
            {
                get { return _innerCatalog.Parts.Select(part => part); }
            }

            /// <summary>
            /// The base implementation matches the import against Parts, which come from the inner
            /// catalog; excluded exports are then removed.
            /// </summary>
            public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
            {
                return base.GetExports(definition).Where(export => IsExportIncluded(export.Item2));
            }

            protected virtual bool IsExportIncluded(ExportDefinition export)
            {
                return true;
            }
        }
    }
}

internal static class CompositionExtensions
{
    /// <summary>
    /// Matches contract names equal to the simple type name, so T = Ns.IFoo looks up "IFoo". Single
    /// throws on zero or several matches, and every failure becomes an InvalidOperationException
    /// carrying the original as inner exception.
    /// </summary>
    internal static T GetRequiredExport<T>(this CompositionContainer container)
    {
        try
        {
            var import = new ImportDefinition(x => x.ContractName == typeof(T).Name, typeof(T).Name, ImportCardinality.ExactlyOne, false, true);
            return container.GetExports(import)
                .Select(export => export.Value)
                .Cast<T>()
                .Single();
        }
        catch (Exception ex)
        {
            // The cast relies on the catalog being the AggregateCatalog that CompositionHost
            // creates.
            var blockedAssemblies = GetBlockedAssemblies((AggregateCatalog)container.Catalog);
            if (blockedAssemblies.Any())
            {
                // The message must keep starting with "Blocked": PluginServiceHost maps exceptions
                // by that prefix.
                throw new InvalidOperationException("Blocked assemblies detected. Due to a security zone policy that does not allow loading assemblies from remote sources, the following assemblies could not be loaded: [" + Environment.NewLine + blockedAssemblies.Aggregate((first, second) => string.Join(",", first, second)) + "]", ex);
            }
            throw new InvalidOperationException("Could not resolve '" + typeof(T).FullName + "' from AggregateCatalog [" + Environment.NewLine + string.Join(", " + Environment.NewLine, DescribeCatalogs((AggregateCatalog)container.Catalog)) + "]", ex);
        }
    }

    /// <summary>
    /// Loads each file again that a directory catalog picked up; a FileLoadException whose inner
    /// exception is NotSupportedException marks the file as blocked, and other load failures are
    /// ignored. Assembly catalogs contribute no files.
    /// </summary>
    private static IEnumerable<string> GetBlockedAssemblies(AggregateCatalog catalog)
    {
        var blocked = new List<string>();
        var files = catalog.Catalogs
            .Select(GetLoadedFiles)
            .Aggregate((first, second) => first.Concat(second));
        foreach (var file in files)
        {
            try
            {
                Assembly.Load(AssemblyName.GetAssemblyName(file));
            }
            catch (FileLoadException ex)
            {
                if (ex.InnerException is NotSupportedException)
                {
                    blocked.Add(file);
                }
            }
        }
        return blocked;
    }

    private static IEnumerable<string> DescribeCatalogs(AggregateCatalog catalog)
    {
        return catalog.Catalogs.Select(DescribeCatalogEntry);
    }

    /// <summary>
    /// Unwraps one level only, exposing the catalog that FilterExports wrapped.
    /// </summary>
    private static ComposablePartCatalog UnwrapCatalog(ComposablePartCatalog catalog)
    {
        var filtered = catalog as CatalogExtensions.FilteringHelpers.FilteredCatalogBase;
        if (filtered != null)
        {
            return filtered.InnerCatalog;
        }
        return catalog;
    }

    private static IEnumerable<string> GetLoadedFiles(ComposablePartCatalog entry)
    {
        var directoryCatalog = UnwrapCatalog(entry) as DirectoryCatalog;
        if (directoryCatalog != null)
        {
            return directoryCatalog.LoadedFiles.AsEnumerable();
        }
        return new string[0];
    }

    private static string DescribeCatalogEntry(ComposablePartCatalog entry)
    {
        var catalog = UnwrapCatalog(entry);
        var assemblyCatalog = catalog as AssemblyCatalog;
        if (assemblyCatalog != null)
        {
            var assembly = assemblyCatalog.Assembly;
            string codeBase;
            try
            {
                codeBase = new Uri(assembly.CodeBase).LocalPath;
            }
            catch (SecurityException)
            {
                codeBase = "<Unknown>";
            }
            return string.Format(CultureInfo.InvariantCulture, "AssemblyCatalog({0}; CodeBase={1})", assembly.FullName, codeBase);
        }
        var directoryCatalog = catalog as DirectoryCatalog;
        if (directoryCatalog != null)
        {
            return string.Format(CultureInfo.InvariantCulture, "DirectoryCatalog({0}; Contents: [{1}])", directoryCatalog.FullPath, string.Join(", ", directoryCatalog.LoadedFiles));
        }
        return string.Format(CultureInfo.InvariantCulture, "{0}( from Assembly {1})", catalog, catalog.GetType().Assembly.FullName);
    }
}

/// <summary>
/// Couples a CompositionHost with its contract name so that resolution failures become
/// contract-specific exceptions.
/// </summary>
internal class PluginServiceHost : IDisposable
{
    private readonly CompositionHost _host;
    private readonly string _contractName;

    private PluginServiceHost(CompositionHost host, string contractName)
    {
        _contractName = contractName;
        _host = host;
    }

    /// <summary>
    /// The host's PermutationId filter value is
    /// AssemblyVersions.VersionedAssemblyName(contractName).
    /// </summary>
    public PluginServiceHost(string contractName, IEnumerable<Tuple<string, object>> serviceLocations, IAssemblyProvider assemblyProvider)
        : this(new CompositionHost(AssemblyVersions.VersionedAssemblyName(contractName), serviceLocations, assemblyProvider), contractName)
    {
    }

    public T GetService<T>()
    {
        try
        {
            return _host.Resolve<T>();
        }
        catch (Exception ex)
        {
            // A prefix check on the message separates security-zone blocking from every other
            // resolution failure.
            if (ex.Message.StartsWith("Blocked"))
            {
                throw new Jalvavel.Agent.Internal.CoreServicesBlockedException(AssemblyVersions.VersionedAssemblyName(_contractName), ex);
            }
            throw new Jalvavel.Agent.Internal.CoreServicesNotFoundException(AssemblyVersions.VersionedAssemblyName(_contractName), _contractName, ex);
        }
    }

    /// <summary>
    /// Resolves like GetService but reports failures with extension-service exceptions that carry
    /// extensionName.
    /// </summary>
    public T ResolveExtensionService<T>(string extensionName)
    {
        try
        {
            return _host.Resolve<T>();
        }
        catch (Exception ex)
        {
            if (ex.Message.StartsWith("Blocked"))
            {
                throw new Jalvavel.Agent.Internal.Contexts.ExtensionServiceBlockedException(extensionName, AssemblyVersions.VersionedAssemblyName(_contractName), ex);
            }
            throw new Jalvavel.Agent.Internal.Contexts.ExtensionServiceNotFoundException(extensionName, AssemblyVersions.VersionedAssemblyName(_contractName), _contractName, ex);
        }
    }

    public void Dispose()
    {
        _host.Dispose();
    }
}

/// <summary>
/// Uses a CoreAssemblyResolver built from the same contract name and thrower as the assembly
/// provider.
/// </summary>
internal class PluginServiceHostFactory
{
    public PluginServiceHost Create(string contractName, Assembly thrower, IEnumerable<Tuple<string, object>> serviceLocations)
    {
        return new PluginServiceHost(contractName, serviceLocations, new CoreAssemblyResolver(contractName, thrower));
    }
}

/// <summary>
/// Maps a name through the IStringMapper and reads the matching manifest resource from the given
/// assembly. A missing resource throws.
/// </summary>
internal class ResourceLoader
{
    public ResourceLoader(IStringMapper resourceLocation, Assembly callingAssembly)
    {
        _callingAssembly = callingAssembly;
        _resourceLocation = resourceLocation;
    }

    internal byte[] ReadResourceBytes(string text)
    {
        var stream = _callingAssembly.GetManifestResourceStream(_resourceLocation.MapString(text));
        if (stream == null)
        {
            throw new Exception("0759a2c7-4343-4bf7-be18-49b132622c8d");
        }
        return StreamExtensions.ReadAllBytes(stream);
    }
    private readonly IStringMapper _resourceLocation;
    private readonly Assembly _callingAssembly;
}

internal static class HeaderLoader
{
    internal static AnchorRecord LoadHeader(string sharedKey, Assembly thrower)
    {
        var byteHeader = RetrieveHeader(sharedKey, thrower);
        return AnchorRecord.Read(byteHeader);
    }

    /// <summary>
    /// Any failure while reading, including a missing resource, is replaced by an
    /// InvalidOperationException that names the mapped resource and the assembly; a null thrower
    /// prints as empty.
    /// </summary>
    private static byte[] RetrieveHeader(string sharedKey, Assembly thrower)
    {
        IStringMapper locatingStrategy = new ResourceNameMapper(sharedKey);
        var header = new ResourceLoader(locatingStrategy, thrower);
        var possibleHeaderName = string.Empty;
        try
        {
            return header.ReadResourceBytes(possibleHeaderName);
        }
        catch
        {
            throw new InvalidOperationException("Could not find Sp.Agent header named: " + locatingStrategy.MapString(possibleHeaderName) + " in Protected Assembly: " + (thrower == null? null : thrower.ToString()));
        }
    }
}

internal class ResourceNameMapper : IStringMapper
{
    private readonly string _sharedKey;

    public ResourceNameMapper(string sharedKey)
    {
        _sharedKey = sharedKey;
    }

    /// <summary>
    /// Appends an underscore and the key, so "Hdr" with key "K1" maps to "Hdr_K1".
    /// </summary>
    string IStringMapper.MapString(string possibleHeaderName)
    {
        return possibleHeaderName + "_" + _sharedKey;
    }
}

internal static  class StreamExtensions
{
    /// <summary>
    /// Needs a stream that reports Length. The checked cast throws OverflowException when a stream
    /// is longer than int.MaxValue bytes, instead of silently truncating the size.
    /// </summary>
    public static byte[] ReadAllBytes(this Stream s)
    {
        int numBytes = checked((int)s.Length);
        byte[] result = new byte[numBytes];
        s.Read(result, 0, numBytes);
        return result;
    }
}
