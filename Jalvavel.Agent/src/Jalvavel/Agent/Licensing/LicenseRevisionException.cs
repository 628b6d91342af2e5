namespace Jalvavel.Agent.Licensing
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Raised when a license is attempted to be installed with a revision older than a revision against the licensing record.
    /// </summary>
    [Serializable]
    public class LicenseRevisionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseRevisionException"/> class.
        /// </summary>
        /// <param name="newRevision">The new revision.</param>
        /// <param name="existingRevision">The existing revision.</param>
        /// <param name="activationKey">The activation key.</param>
        public LicenseRevisionException(int newRevision, int existingRevision, string activationKey)
            : base(GetMessage(newRevision, existingRevision, activationKey))
        {
        }

        /// <summary>
        /// The message quotes the key and both revision numbers. For example, new 3 against
        /// existing 5 reads "(New: 3; Existing: 5)".
        /// </summary>
        private static string GetMessage(int newRevision, int existingRevision, string activationKey)
        {
            // The invariant culture keeps the number formatting the same on every machine locale.
            return string.Format(
                CultureInfo.InvariantCulture,
                "A newer license for the activation key: {0} has already been installed (New: {1}; Existing: {2})",
                activationKey,
                newRevision,
                existingRevision);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseRevisionException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected LicenseRevisionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
