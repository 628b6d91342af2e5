/*
 * Define two exceptions for failures loading a permutation's extension assembly. Each builds a
 * fixed message from the extension name and permutation stamp and keeps the caught exception as
 * the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvavel.Agent.Internal.Contexts {
    [Serializable]
    public class ExtensionServiceBlockedException : Exception {
        /// <summary>
        /// permutationStamp appears only in the message; it is not kept as a property.
        /// </summary>
        public ExtensionServiceBlockedException(string extensionName, string permutationStamp, Exception innerException) : base(
            Blocked_Message(extensionName, permutationStamp), innerException) {
        }

        private static string Blocked_Message(string extensionName, string permutationStamp) {
            return "Unable to load a Permuted Sp.Agent Extension " + extensionName + " assembly with id: " + permutationStamp +
                ". Please ensure all Sp.Agent Extension assemblies are not blocked by examining the file properties and clicking Unblock, followed by Apply. See http://help.example/unblockingdownloadedfile.aspx for reference.";
        }

        /// <summary>
        /// Restores the exception during deserialization; warning 618 is suppressed because the
        /// base serialization constructor is marked obsolete on newer .NET.
        /// </summary>
        protected ExtensionServiceBlockedException(SerializationInfo info, StreamingContext context) : base(
#pragma warning disable 618
            info, context
#pragma warning restore 618
            ) {}
    }

    [Serializable]
    public class ExtensionServiceNotFoundException : Exception {
        public ExtensionServiceNotFoundException(string extensionName, string permutationStamp, string shortCode, Exception innerException)
            : base(
                NotFound_Message(extensionName, permutationStamp, shortCode), innerException) {}

        /// <summary>
        /// The expected file name joins the fixed prefix, eName, shortCode and dll with dots; for
        /// eName "Store" and shortCode "x1" it ends in Store.x1.dll.
        /// </summary>
        private static string NotFound_Message(string eName, string permutationStamp, string shortCode) {
            return
                "Unable to locate a Permuted Sp.Agent Extension assembly with id: " + permutationStamp + ". Please ensure Sp.Agent." + eName + "." + shortCode
                    + ".dll is in the AppDomain.CurrentDomain.BaseDirectory, IL-Merged alongside Sp.Agent.dll or in the same directory as Sp.Agent.dll's Codebase LocalPath.";
        }

        protected ExtensionServiceNotFoundException(SerializationInfo info, StreamingContext context) : base(
#pragma warning disable 618
            info, context
#pragma warning restore 618
            ) {}
    }
}
