namespace Jalvavel.Agent.Internal {
    using System;

    /// <summary>
    ///   The exception for indicating an unexpected permutation stamp version.
    /// </summary>
    [Serializable]
    public class PermutationRevisionMismatchException : Exception {
        /// <summary>
        ///   Creates an instance of <c> this </c> .
        /// </summary>
        /// <param name="expectedRevision"> The expected permutation revision. </param>
        /// <param name="actualRevision"> The actual permutation revision. </param>
        public PermutationRevisionMismatchException(int expectedRevision, int actualRevision)
            : base("The code you are attempting to execute was Protected using Permutation Revision #" + expectedRevision + " but the Execution Engine Revision # is " + actualRevision + ". Please ensure that the Version of each of your Permuted DLLs (i.e. the ones bearing your 5 digit suffix) ends with:- '." + expectedRevision + "'") {
        }

        /// <summary>
        ///   InheritDocs
        /// </summary>
        /// <param name="info"> SerializationInfo. </param>
        /// <param name="context"> Serialization Context. </param>
        protected PermutationRevisionMismatchException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info
                    , context) {
        }
    }

    /// <summary>
    ///   The exception for indicating inability to load the Sp.Agent Core Assemblies.
    /// </summary>
    [Serializable]
    public class CoreServicesBlockedException : Exception {
        /// <summary>
        ///   Creates an instance of <c> this </c> .
        /// </summary>
        /// <param name="permutationStamp"> The permutation stamp. </param>
        /// <param name="innerException"> The inner exception. </param>
        public CoreServicesBlockedException(string permutationStamp, Exception innerException)
            : base("Unable to load a Permuted Sp.Agent Core assembly with id: " + permutationStamp + ". Please ensure all Sp.Agent Core assemblies are not blocked by examining the file properties and clicking Unblock, followed by Apply. See http://blogs.msdn.com/b/delay/p/unblockingdownloadedfile.aspx for reference.", innerException) {
        }

        /// <summary>
        ///   InheritDocs
        /// </summary>
        /// <param name="info"> SerializationInfo. </param>
        /// <param name="context"> Serialization Context. </param>
        protected CoreServicesBlockedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info
                    , context) {
        }
    }

    /// <summary>
    ///   The exception for indicating inability to locate a Sp.Agent Core Assembly.
    /// </summary>
    [Serializable]
    public class CoreServicesNotFoundException : Exception {
        /// <summary>
        ///   Creates an instance of <c> this </c> .
        /// </summary>
        /// <param name="permutationStamp"> The permutation stamp. </param>
        /// <param name="shortCode"> The short code. </param>
        /// <param name="innerException"> The inner exception. </param>
        public CoreServicesNotFoundException(string permutationStamp, string shortCode, Exception innerException)
            : base("Unable to locate a Permuted Sp.Agent Core assembly with id: " + permutationStamp + ". Please ensure Sp.Agent." + shortCode + ".dll is in the AppDomain.CurrentDomain.BaseDirectory, IL-Merged alongside Sp.Agent.dll or in the same directory as Sp.Agent.dll's Codebase LocalPath.", innerException) {
        }

        /// <summary>
        ///   InheritDocs
        /// </summary>
        /// <param name="info"> SerializationInfo. </param>
        /// <param name="context"> Serialization Context. </param>
        protected CoreServicesNotFoundException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info
                    , context) {
        }
    }
}
