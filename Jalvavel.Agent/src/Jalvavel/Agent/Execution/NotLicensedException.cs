namespace Jalvavel.Agent.Execution
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Raised when a method is executed that contains a feature that has not been licensed for this installation.
    /// </summary>
    [Serializable]
    public class NotLicensedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotLicensedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public NotLicensedException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotLicensedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public NotLicensedException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotLicensedException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected NotLicensedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
