#region Using Directives

using Jalvavel.Agent.Activation;

#endregion Using Directives

namespace Jalvavel.Agent {
    /// <summary>
    ///   Adds some extensions to <see cref="IActivateLicenses" />
    /// </summary>
    [System.CLSCompliant(false)]
    public static class ActivateLicensesExtensions {
        /// <summary>
        ///   If you need finer control over the data gathering happening sometimes for advanced activation, this method
        ///   provides an entry point to do so.
        /// </summary>
        /// <param name="that"> The <see cref="IActivateLicenses" />. </param>
        /// <returns> The advanced activation. </returns>
        public static IActivateLicensesAdvanced Advanced(this IActivateLicenses that) {
            // Throws InvalidCastException unless the instance is the concrete LicenseActivator;
            // other IActivateLicenses implementations are not supported here.
            return that.AsLicenseActivator().GetAdvancedActivator();
        }

        private static LicenseActivator AsLicenseActivator(this IActivateLicenses a) {
            // The cast through object lets the interface-to-class conversion compile without a
            // declared relationship being checked at compile time.
            return (LicenseActivator)(object)a;
        }
    }
}
