/*
 * Forwards each execute request to the core execution services, adding the tracer GUID list fixed
 * at construction; ExtensionHost supplies the configuration's product ids as that list.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using Norrovo.Engine.Execution.Internal;
using Jalvavel.Agent.Internal.CoreServices;

internal class ExecutionProvider : IExecutionDispatcher {
    private readonly ICoreExecutionServices _coreAccessor;
    private readonly ReadOnlyCollection<Guid> _executionTracerGuids;

    internal ExecutionProvider(ReadOnlyCollection<Guid> executionTracerGuids,
        ICoreExecutionServices coreAccessor) {
        _executionTracerGuids = executionTracerGuids;
        _coreAccessor = coreAccessor;
    }

    #region IExecutionDispatcher Members
    object IExecutionDispatcher.Execute(IExecutionEngineParams executionParams, Guid methodId, bool permitCachedResults,
        Tuple<string, string, string> tupleContext, string methodName, Assembly sourceAssembly, int methodHashCode) {
        // Every argument passes through unchanged; the only added value is the stored tracer GUID
        // collection, inserted between tupleContext and methodName.
        return _coreAccessor.ExecuteMethod(executionParams, methodId, permitCachedResults, tupleContext, _executionTracerGuids, methodName,
            sourceAssembly, methodHashCode);
    }
    #endregion
}
