namespace Jalvavel.Agent.Activation
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception indicating that the maximum number of allowed activations have been exceeded for the provided License key.
    /// </summary>
    [Serializable]
    public class NumberOfActivationsExceededActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberOfActivationsExceededActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public NumberOfActivationsExceededActivationServerException(Exception innerException, string code) 
            : base("Maximum number of activations exceeded for the provided key.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberOfActivationsExceededActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected NumberOfActivationsExceededActivationServerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that the provided License key points to a license that has Expired (does not support perpetual activation).
    /// </summary>
    [Serializable]
    public class LicenseExpiredActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseExpiredActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public LicenseExpiredActivationServerException(Exception innerException, string code) 
            : base("The License associated with the provided key has Expired.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseExpiredActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected LicenseExpiredActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that the provided License key points to a license that has been marked as Disabled.
    /// </summary>
    [Serializable]
    public class LicenseDisabledActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDisabledActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public LicenseDisabledActivationServerException(Exception innerException, string code)
            : base("The License associated with the provided key is Disabled.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDisabledActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected LicenseDisabledActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that an SM license was attempted to be activated against a different device.
    /// </summary>
    [Serializable]
    public class DeviceChangedActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceChangedActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public DeviceChangedActivationServerException(Exception innerException, string code)
            : base("The license associated with the provided key is a Single Machine License. Reactivations of this license are only permitted on the machine on which it was first activated.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceChangedActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected DeviceChangedActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that a CT license was attempted to be activated with mismatched tags.
    /// </summary>
    [Serializable]
    public class TagsChangedActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TagsChangedActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public TagsChangedActivationServerException(Exception innerException, string code)
            : base("The license being activated has unmatched Custom Tag constraints. Reactivations of this license are only permitted on matching machine environments.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TagsChangedActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected TagsChangedActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that a RS license being activated has not yet been authorized for renewal.
    /// </summary>
    [Serializable]
    public class RenewalNotAuthorizedActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RenewalNotAuthorizedActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public RenewalNotAuthorizedActivationServerException(Exception innerException, string code)
            : base("The subscription license being renewed has not yet been authorized for renewal.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenewalNotAuthorizedActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected RenewalNotAuthorizedActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that a license is not of a version supported by the activation service.
    /// </summary>
    [Serializable]
    public class InvalidVersionActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidVersionActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public InvalidVersionActivationServerException(Exception innerException, string code)
            : base("The license being activated is not supported by this version of the runtime assemblies.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidVersionActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected InvalidVersionActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that a LI license is for a different product (identified by product id).
    /// </summary>
    [Serializable]
    public class ProductIdMismatchActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductIdMismatchActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public ProductIdMismatchActivationServerException(Exception innerException, string code)
            : base("The License associated with the provided Activation Key is not for the expected product.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductIdMismatchActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected ProductIdMismatchActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that the activation is trying to consume a distributor license, but the request was not sent from a distributor runtime.
    /// </summary>
    [Serializable]
    public class DistributorLicenseActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DistributorLicenseActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public DistributorLicenseActivationServerException(Exception innerException, string code)
            : base("The license associated with the provided key is for a Distributor license, but the request was not sent from a Distributor runtime.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributorLicenseActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected DistributorLicenseActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that the activation of a linked license is being attempted but no compatible license stores were detected on the activation nodes.
    /// </summary>
    [Serializable]
    public class LinkedLicenseNoStorageActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedLicenseNoStorageActivationServerException" /> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public LinkedLicenseNoStorageActivationServerException(Exception innerException, string code)
            : base("The license being activated is of type Linked, but no compatible license stores have been detected.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedLicenseNoStorageActivationServerException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected LinkedLicenseNoStorageActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that the activation of a linked license is being attempted but multiple compatible license stores were detected on the activation nodes and as such it was not possible to select a matching store.
    /// </summary>
    [Serializable]
    public class LinkedLicenseAmbiguousStorageActivationServerException : ActivationServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedLicenseAmbiguousStorageActivationServerException" /> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public LinkedLicenseAmbiguousStorageActivationServerException(Exception innerException, string code)
            : base("The license being activated is of type Linked, but multiple compatible license stores have been detected, and as such it was not possible to select a matching store.", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedLicenseAmbiguousStorageActivationServerException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected LinkedLicenseAmbiguousStorageActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating problems encountered with activation server.
    /// </summary>
    [Serializable]
    public class ActivationServerException : Exception
    {
        /// <summary>
        /// Code is not written to the SerializationInfo, so it is null after a serialization round
        /// trip.
        /// </summary>
        private string i_code;

        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code
        {
            get { return i_code; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationServerException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code reported by the server response.</param>
        public ActivationServerException(Exception innerException, string code)
            : this("Activation Server Exception occurred with Fault Code: " + code + ".", innerException, code)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationServerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="code">The code.</param>
        protected ActivationServerException(string message, Exception innerException, string code)
            : base(message, innerException)
        {
            i_code = code;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationServerException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected ActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that an attempt to invoke the Activation Server failed as it could not reach the destination.
    /// </summary>
    [Serializable]
    public class ActivationTransmissionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationTransmissionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ActivationTransmissionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Factory method to wrap a Fault Exception related to a transmission error to allow for a more friendly interface to Sp.Agent;
        /// </summary>
        /// <param name="inner">The transmission Exception.</param>
        /// <param name="previousAttempts">The number of previous attempts made.</param>
        /// <param name="destination">The destination address.</param>
        /// <returns>A new <see cref="ActivationTransmissionException"/> instance.</returns>
        public static ActivationTransmissionException Create(Exception inner, int previousAttempts, Uri destination)
        {
            // The template uses CRLF line breaks and a numbered checklist for display to end
            // users.
            const string Template = "Product Activation attempt #{0} against endpoint '{1}' failed to reach the Activation Server.\r\n\r\nPlease ensure:\r\n1) Proxy Credentials have been configured correctly.\r\n2) Internet access has been configured to allow Web access to the activation service endpoint.";

            // previousAttempts counts earlier tries, so the message shows a one-based attempt
            // number. For example, 0 previous attempts is reported as attempt #1.
            var msg = string.Format(Template, ++previousAttempts, destination);

            return new ActivationTransmissionException(msg, inner);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationTransmissionException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected ActivationTransmissionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception indicating that no license of this product was found for the provided key.
    /// </summary>
    [Serializable]
    public class ProductWithKeyNotFoundActivationServerException : ActivationServerException
    {
        public ProductWithKeyNotFoundActivationServerException(Exception innerException, string code)
            : base("No License of this product was found for the provided Activation Key.", innerException, code)
        {
        }

        protected ProductWithKeyNotFoundActivationServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
