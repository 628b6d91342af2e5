using Jalvavel.Agent.Storage;

namespace Jalvavel.Agent.Configuration {
    /// <summary>
    ///     Provides a set of extension methods which allow you to first install and then check for the install of a license.
    ///     This is _not_ the same as activation.
    /// </summary>
    public static class IStoreLicensesInitializationExtensions {
        /// <summary>
        ///     Access the Initialization methods for this IStoreLicenses instance.
        /// </summary>
        /// <param name="that">An IStoreLicenses instance to access Initialization for.</param>
        /// <returns>An appropriate IInitializeStores instance for your perusal.</returns>
        public static IInitializeStores Initialization(this IStoreLicenses that) {
            // This is a plain cast, so an IStoreLicenses implementation that does not also
            // implement IInitializeStores throws InvalidCastException.
            return (IInitializeStores) that;
        }
    }
}
