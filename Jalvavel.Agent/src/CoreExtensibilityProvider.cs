/*
 * Merges several assembly sources into one. The composite asks each inner provider in turn and
 * concatenates their assemblies and product credentials in the order the providers were given. The
 * core resolver pairs the executing assembly's own source with a probing-path source built from
 * the permutation stamp and a given assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal class CoreAssemblyResolver : CompositeResolver {
    public CoreAssemblyResolver(string permutationStamp, Assembly id)
        : base(
            new IAssemblyProvider[]
            {
                new ExecutingAssemblyResolver(), new ProbingPathSource(permutationStamp, id)
            }) {
    }
}

internal class CompositeResolver : IAssemblyProvider {
    private readonly IEnumerable<IAssemblyProvider> _definitions;

    public CompositeResolver ( IEnumerable<IAssemblyProvider> definitions) {
        _definitions = definitions;
    }

    IEnumerable<Assembly> IAssemblyProvider.GetAssemblies () {
        // SelectMany is deferred, so the inner providers are queried only when the result is
        // enumerated, and queried again on each enumeration.
        return _definitions.SelectMany(ed => ed.GetAssemblies());
    }

    IEnumerable<Tuple<string, string>> IAssemblyProvider.GetProductCredentials () {
        return _definitions.SelectMany(ed => ed.GetProductCredentials());
    }
}

internal class ExecutingAssemblyResolver : SingleAssemblySource {
    public ExecutingAssemblyResolver () : base(typeof(ExecutingAssemblyResolver).Assembly) {
    }
}
