/*
 * Single operation that executes a method identified by a Guid, using the execution engine
 * parameters together with the product identity, store type ids, assembly id and Assembly, an
 * embedded-license flag and a permutation revision, and returns an untyped result.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using Norrovo.Engine.Execution.Internal;

namespace Jalvavel.Agent.Internal.CoreServices
{
    public interface ICoreExecutionServices
    {
        object ExecuteMethod(IExecutionEngineParams invocationParameters, Guid methodId, bool includeEmbeddedLicense, Tuple<string, string, string> productId, ReadOnlyCollection<Guid> storeTypeIds, string assemblyId, Assembly assembly, int permutationRevision);
    }
}
