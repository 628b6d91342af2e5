namespace Jalvavel.Agent.Activation
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Raised when a license key being activated is invalid.
    /// </summary>
    [Serializable]
    public class InvalidLicenseKeyException : Exception
    {
        /// <summary>
        /// This field is not written by the serialization constructor, so LicenseKey is null after
        /// deserialization. It is also null for the parameterless constructor.
        /// </summary>
        private readonly string i_licenseKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidLicenseKeyException"/> class.
        /// </summary>
        public InvalidLicenseKeyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidLicenseKeyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="licenseKey">The license key being activated.</param>
        public InvalidLicenseKeyException(string message, string licenseKey)
            : base(message)
        {
            i_licenseKey = licenseKey;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidLicenseKeyException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected InvalidLicenseKeyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the license key that was being activated.
        /// </summary>
        /// <value>The license key that was being activated.</value>
        public string LicenseKey
        {
            // Returns whatever was passed in, which may be null.
            get { return i_licenseKey; }
        }
    }
}
