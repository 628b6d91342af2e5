/*
 * Declares the call that runs one protected method given its invocation context, ids and owning
 * assembly.
 */
using System;
using System.Reflection;
using Norrovo.Engine.Execution.Internal;

internal interface IExecutionDispatcher
{
    object Execute(IExecutionEngineParams invocationContext, Guid methodGuid, bool methodRetrievalTransform,
        Tuple<string, string, string> productIds, string protectedAssemblyId, Assembly protectedAssembly, int identifierType);
}
