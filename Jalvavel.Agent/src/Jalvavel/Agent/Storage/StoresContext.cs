namespace Jalvavel.Agent.Storage {
    using System;
    using System.Globalization;

    /// <summary>
    ///   This exception is generated to indicate that the configured License Store is not accessible.
    /// </summary>
    [Serializable]
    public abstract class StorageInaccessibleException : Exception {
        /// <summary>
        /// Builds the shared tail for every storage error, naming the initializer method and the
        /// formatted product id.
        /// </summary>
        private static string CauseAndStoreReport(Tuple<string, string, string> productId)
        {
            var report = string.Format(CultureInfo.InvariantCulture, "The Configured Product License Store is not accessible at present. If any of your store(s) require Initialization, please ensure that " + typeof(Agent.Configuration.IInitializeStores).Name + ".Initialize() has been executed successfully by your application's installer. (Product: {0})", ProductIdFormatter.FormatProductId(productId));

            return report;
        }

        /// <summary>
        /// The final message is the subclass cause, a period, then the store report.
        /// </summary>
        internal StorageInaccessibleException ( string cause, Tuple<string, string, string> productId, Exception innerException)
            : base(cause + ". " + CauseAndStoreReport(productId), innerException) {
        }

        protected StorageInaccessibleException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    ///   Writing storage inaccessible exception.
    /// </summary>
    [Serializable]
    public sealed class WritingStorageInaccessibleException : StorageInaccessibleException {
        /// <summary>
        ///   Initializes a new instance of the <see cref="WritingStorageInaccessibleException" /> class.
        /// </summary>
        /// <param name="productId"> The sp product id. </param>
        /// <param name="innerException"> The inner exception. </param>
        public WritingStorageInaccessibleException(Tuple<string, string, string> productId, Exception innerException)
            : base("An error has occurred indicating that it will not be possible to Write a new License to the associated License Store"
                    , productId
                    , innerException) {
        }
    }

    /// <summary>
    ///   Reading storage inaccessible exception.
    /// </summary>
    [Serializable]
    public sealed class ReadingStorageInaccessibleException : StorageInaccessibleException {
        /// <summary>
        ///   Initializes a new instance of the <see cref="ReadingStorageInaccessibleException" /> class.
        /// </summary>
        /// <param name="productId"> The sp product id. </param>
        /// <param name="innerException"> The inner exception. </param>
        public ReadingStorageInaccessibleException(Tuple<string, string, string> productId, Exception innerException)
            : base("An error has occurred in attempting to read a License record from a License Store"
                    , productId
                    , innerException) {
        }
    }

    /// <summary>
    ///   Invalid storage exception.
    /// </summary>
    [Serializable]
    public sealed class InvalidStorageException : StorageInaccessibleException {
        /// <summary>
        ///   Initializes a new instance of the <see cref="InvalidStorageException" /> class.
        /// </summary>
        public InvalidStorageException(Tuple<string, string, string> productId)
            : base("An error has occurred in attempting to access the License Storage. System Time is not within the expected range."
                    , productId
                    , null) {
        }
    }

    /// <summary>
    ///   Invalid storage access exception.
    /// </summary>
    [Serializable]
    public sealed class InvalidStorageAccessException : StorageInaccessibleException {
        /// <summary>
        ///   Initializes a new instance of the <see cref="InvalidStorageAccessException" /> class.
        /// </summary>
        public InvalidStorageAccessException(Tuple<string, string, string> productId, Exception innerException)
            : base("An error has occurred in attempting to access the License Storage. The permissions have been incorrectly set on your license store. Please run your application once as an elevated user in order to repair the permissions."
                    , productId
                    , innerException) {
        }
    }

    /// <summary>
    ///   Nonmatching product id exception.
    /// </summary>
    [Serializable]
    public class NonmatchingProductIdException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="NonmatchingProductIdException" /> class.
        /// </summary>
        /// <param name="expected"> The expected product id. </param>
        /// <param name="actual"> The actual product id. </param>
        public NonmatchingProductIdException(Tuple<string, string, string> expected, Tuple<string, string, string> actual)
            : base(string.Format(CultureInfo.InvariantCulture, "The License data supplied is not for the expected product ({0}). (Actual: {1})", ProductIdFormatter.FormatRawProductId(expected), ProductIdFormatter.FormatRawProductId(actual))) {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="NonmatchingProductIdException" /> class.
        /// </summary>
        /// <param name="info"> The info. </param>
        /// <param name="context"> The context. </param>
        protected NonmatchingProductIdException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Raised when a license forbids running on a virtual machine.
    /// </summary>
    [Serializable]
    public class VirtualMachineNotAllowedException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="VirtualMachineNotAllowedException" /> class.
        /// </summary>
        public VirtualMachineNotAllowedException()
            : base(
                    "The supplied license does not permit operation on a Virtual Machine. " +
                    "It will be necessary to obtain a license that does not impose this restriction to proceed."
                )
        {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="VirtualMachineNotAllowedException" /> class.
        /// </summary>
        /// <param name="info"> The info. </param>
        /// <param name="context"> The context. </param>
        protected VirtualMachineNotAllowedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Raised when a license forbids running on a server operating system.
    /// </summary>
    [Serializable]
    public class ServerOSNotAllowedException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="ServerOSNotAllowedException" /> class.
        /// </summary>
        public ServerOSNotAllowedException()
            : base("The supplied license does not permit operation on a Server OS. " +
                    "It will be necessary to obtain a license that does not impose this restriction to proceed.") {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="ServerOSNotAllowedException" /> class.
        /// </summary>
        /// <param name="info"> The info. </param>
        /// <param name="context"> The context. </param>
        protected ServerOSNotAllowedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Raised when a distributor license is activated or installed anywhere other than a
    /// distributor.
    /// </summary>
    [Serializable]
    public class DistributorLicenseOnClientException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="DistributorLicenseOnClientException" /> class.
        /// </summary>
        public DistributorLicenseOnClientException()
            : base("The supplied license is intended for operation via on a Software Potential Distributor service. " +
                    "Distributor licenses may only be Activated or Installed on a Software Potential Distributor.") {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="DistributorLicenseOnClientException" /> class.
        /// </summary>
        /// <param name="info"> The info. </param>
        /// <param name="context"> The context. </param>
        protected DistributorLicenseOnClientException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    ///   License not found exception.
    /// </summary>
    [Serializable]
    public class LicenseNotFoundException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="LicenseNotFoundException" /> class.
        /// </summary>
        /// <param name="activationKey"> The activation key. </param>
        /// <param name="vendorProductVersion"> The vendor product version. </param>
        public LicenseNotFoundException(string activationKey, Tuple<string, string, string> vendorProductVersion)
            : base(string.Format(CultureInfo.InvariantCulture, "The license with activation key \"{0}\" was not found in the Product License Store for ({1})", activationKey, ProductIdFormatter.FormatProductId(vendorProductVersion))) {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="LicenseNotFoundException" /> class.
        /// </summary>
        /// <param name="info"> The info. </param>
        /// <param name="context"> The context. </param>
        protected LicenseNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }

    /// <summary>
    /// Raised when uninitializing a store that still holds licenses; the message directs callers to
    /// delete them first.
    /// </summary>
    [Serializable]
    public class StoreNotEmptyException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="StoreNotEmptyException" /> class.
        /// </summary>
        /// <param name="storeName">Name of the store.</param>
        /// <param name="vendorProductVersion">The vendor product version.</param>
        public StoreNotEmptyException(string storeName, Tuple<string, string, string> vendorProductVersion)
            : base(string.Format(CultureInfo.InvariantCulture, "The Product License Store named \"{0}\" for {1} is not empty and hence cannot be Unitialize()d. If you are sure you wish to have the licenses discarded, use " + typeof(IStoreLicenses).Name + ".Delete() to remove them beforehand.", storeName, ProductIdFormatter.FormatProductId(vendorProductVersion))) {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="StoreNotEmptyException" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected StoreNotEmptyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }

    /// <summary>
    /// Raised when installing a license in an environment different from the one that requested its
    /// activation.
    /// </summary>
    [Serializable]
    public class LicenseTargetEnvironmentMismatchException : Exception {
        /// <summary>
        ///   Initializes a new instance of the <see cref="LicenseTargetEnvironmentMismatchException" /> class.
        /// </summary>
        public LicenseTargetEnvironmentMismatchException()
            : base("The supplied license cannot be installed in current execution environment, as it is different to the environment from which the license activation request originated.") {
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="LicenseTargetEnvironmentMismatchException" /> class.
        /// </summary>
        /// <param name="info"> SerializationInfo. </param>
        /// <param name="context"> Serialization Context. </param>
        protected LicenseTargetEnvironmentMismatchException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }
}
