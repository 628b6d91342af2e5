namespace Norrovo.Engine.Execution.Internal
{
    using System;
    using System.Collections.Concurrent;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using Jalvavel.Agent.Internal.Contexts;

    /// <summary>
    /// Undocument - IL Weaving internal use only.
    /// </summary>
    public static class ExecutionServices
    {
        /// <summary>
        /// Concurrency level 1 with initial capacity 5 suits a small number of protected
        /// assemblies. Headers are cached per assembly id for the process lifetime.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AnchorRecord> i_engineConfigurationDictionary = new ConcurrentDictionary<string, AnchorRecord>(1, 5);

        /// <summary>
        /// Executes the method.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="methodId">The method id.</param>
        /// <param name="assemblyId">The assembly id.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="genericTypeParameters">The generic type parameters.</param>
        /// <param name="genericMethodParameters">The generic method parameters.</param>
        /// <returns>The invoked object type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ExecuteMethod(
            object target,
            string methodId,
            string assemblyId,
            object[] arguments,
            Type[] genericTypeParameters,
            Type[] genericMethodParameters)
        {
            // This must run directly in the woven caller, and NoInlining keeps the calling
            // assembly from being misreported.
            var assembly = Assembly.GetCallingAssembly();
            var context = new InvocationContext(target, arguments, genericTypeParameters, genericMethodParameters);
            // A methodId that is not a valid Guid string throws FormatException here.
            return ExecuteMethod2(context, new Guid(methodId), assemblyId, assembly);
        }

        /// <summary>
        /// Executes the method.
        /// </summary>
        /// <param name="invocationParameters">The invocation parameters.</param>
        /// <param name="methodId">The method id.</param>
        /// <param name="assemblyId">The assembly id.</param>
        /// <param name="protectedAssembly">The protected assembly, as an IL <see cref="Assembly"/> object.</param>
        /// <returns>The invoked object type.</returns>
        public static object ExecuteMethod2(IExecutionEngineParams invocationParameters, Guid methodId, string assemblyId, Assembly protectedAssembly)
        {
            var engineConfiguration = GetEngineConfiguration(assemblyId, protectedAssembly);
            var engineData = (ExtensionHost)AgentContextsInternal.Instance.GetOrCreate(engineConfiguration.Identifier, protectedAssembly);

            var secEngine = engineData.ExecutionProvider;

            return secEngine.Execute(invocationParameters, methodId, engineConfiguration.IsEnabled, engineData.BuildKey(Tuple.Create(engineConfiguration.Path, engineConfiguration.Digest)), assemblyId, protectedAssembly, engineConfiguration.Revision);
        }

        private static AnchorRecord GetEngineConfiguration(string assemblyId, Assembly protectedAssembly)
        {
            // Under a race GetOrAdd may run the factory more than once, but only one result is
            // stored.
            Func<string, AnchorRecord> valueFactory = id => HeaderLoader.LoadHeader(id, protectedAssembly);
            // The key is the assembly id alone, so a second assembly with the same id reuses the
            // first one's header.
            var retval = i_engineConfigurationDictionary.GetOrAdd(assemblyId, valueFactory);
            return retval;
        }
    }
}
