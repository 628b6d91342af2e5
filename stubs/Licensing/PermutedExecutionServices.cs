// Stand-in for the licensing runtime's permuted execution entry. The real entry runs method bodies
// that are encoded in resources which are not in this tree; nothing here decodes or runs them.
// Every protected body is refused with the runtime's not-licensed exception.
namespace Jalvavel.Agent.Core.Execution
{
    using System;
    using Jalvavel.Agent.Execution;

    /// <summary>
    /// Entry of the protected bodies: refuses each one.
    /// </summary>
    public static class PermutedExecutionServices
    {
        public static object ExecuteMethod(object target, string methodId, string assemblyId, object[] arguments, Type[] genericTypeParameters = null, Type[] genericMethodParameters = null)
        {
            throw Refuse(methodId, assemblyId);
        }

        public static object ExecuteProperty(object target, string methodId, string assemblyId)
        {
            throw Refuse(methodId, assemblyId);
        }

        private static NotLicensedException Refuse(string methodId, string assemblyId)
        {
            return new NotLicensedException("The protected body " + methodId + " of assembly " + assemblyId + " is not available in this build.");
        }
    }
}
