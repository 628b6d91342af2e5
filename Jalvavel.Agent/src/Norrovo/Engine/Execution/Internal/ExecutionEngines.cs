namespace Norrovo.Engine.Execution.Internal
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Passed to a security engine during invocation contains the instance and arguments to be passed to a given method.
    /// </summary>
    [ComVisible(false)]
    public interface IExecutionEngineParams
    {
        /// <summary>
        /// Extracts the parameters discovered through method analysis.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="objectInstance">An instance of the IL-based object type.</param>
        /// <param name="arguments">An array of the result of the IL-based argument list.</param>
        void ExtractParameters(object methodData, out object objectInstance, out object[] arguments);
    }

    /// <summary>
    /// Undocument - IL Weaving internal use only.
    /// </summary>
    [ComVisible(false)]
    public interface IExecutionStack
    {
        /// <summary>
        /// Undocument - IL Weaving internal use only.
        /// </summary>
        /// <param name="methodId">The method id.</param>
        void Push(Guid methodId);

        /// <summary>
        /// Undocument - IL Weaving internal use only.
        /// </summary>
        /// <param name="methodId">The method id.</param>
        void Enter(Guid methodId);

        /// <summary>
        /// Undocument - IL Weaving internal use only.
        /// </summary>
        /// <param name="methodId">The method id.</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
        bool Exit(Guid methodId);

        /// <summary>
        /// Undocument - IL Weaving internal use only.
        /// </summary>
        /// <param name="methodId">The method id.</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
        bool Pop(Guid methodId);
    }

    /// <summary>
    /// Undocument - IL Weaving internal use only.
    /// </summary>
    [ComVisible(false)]
    public interface IExecutionEngineGenericArguments
    {
        /// <summary>
        /// Undocument - IL Weaving internal use only.
        /// </summary>
        /// <value>The generic type args.</value>
        Type[] GenericTypeArgs { get; }

        /// <summary>
        /// Undocument - IL Weaving internal use only.
        /// </summary>
        /// <value>The generic method args.</value>
        Type[] GenericMethodArgs { get; }

        /// <summary>
        /// This is the only settable member; the stack is attached after the context has been
        /// created.
        /// </summary>
        IExecutionStack Stack { get; set; }
    }
}
