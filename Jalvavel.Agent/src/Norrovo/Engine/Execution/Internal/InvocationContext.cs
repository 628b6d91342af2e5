namespace Norrovo.Engine.Execution.Internal
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Undocumented - Object Factory Proof-of-Concept.
    /// </summary>
    [ComVisible(false)]
    public sealed class InvocationContext : IExecutionEngineParams, IExecutionEngineGenericArguments
    {
        /// <summary>
        /// All fields except the stack are fixed at construction; the arrays are held by reference
        /// and are not copied.
        /// </summary>
        private readonly object i_instance;
        private readonly object[] i_arguments;
        private readonly Type[] i_genericTypeArguments;
        private readonly Type[] i_genericArguments;
        /// <summary>
        /// The stack stays null until a caller sets it.
        /// </summary>
        private IExecutionStack i_stack;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvocationContext"/> class.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="genericTypeParameters">The generic parameters arising from Type.</param>
        /// <param name="genericMethodParameters">The generic parameters arising from method invocation.</param>
        public InvocationContext(object instance, object[] arguments, Type[] genericTypeParameters, Type[] genericMethodParameters)
        {
            i_instance = instance;
            i_arguments = arguments;
            i_genericTypeArguments = genericTypeParameters;
            i_genericArguments = genericMethodParameters;
        }

        /// <summary>
        /// Extracts the parameters discovered through method analysis.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <param name="objectInstance">The object instance.</param>
        /// <param name="arguments">The arguments.</param>
        public void ExtractParameters(object methodData, out object objectInstance, out object[] arguments)
        {
            // methodData is ignored; the captured instance and arguments are returned as they are.
            objectInstance = i_instance;
            arguments = i_arguments;
        }

        /// <summary>
        /// Gets the generic type parameters.
        /// </summary>
        public Type[] GenericTypeArgs
        {
            get { return i_genericTypeArguments; }
        }

        /// <summary> 
        /// Gets the generic method parameters.
        /// </summary>
        public Type[] GenericMethodArgs
        {
            get { return i_genericArguments; }
        }

        /// <summary>
        /// Gets or sets the stack.
        /// </summary>
        /// <value>The stack.</value>
        public IExecutionStack Stack
        {
            get { return i_stack; }
            set { i_stack = value; }
        }
    }
}
