namespace Jalvavel.Agent.Activation
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Jalvavel.Agent.Internal;

    /// <summary>
    /// Provides support for activating licenses.
    /// </summary>
    public interface IActivateLicenses : IHideObjectMembers
    {
        /// <summary>
        /// Validates that a key conforms to the correct syntax used by the licensing features.
        /// </summary>
        /// <param name="activationKey">The activation key to check.</param>
        /// <returns><c>true</c> if the key conforms; otherwise <c>false</c>.</returns>
        bool IsWellFormedKey(string activationKey);

        /// <summary>
        /// Attempts to activate the specified Activation Key via the Online Activation Service.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="state">State to be carried in the activation request, which can be handled by the licensing system and administrative platform.</param>
        /// <returns>Undocumented</returns>
        Task OnlineActivateAsync(string activationKey, object state);

        /// <summary>
        /// Attempts to activate the specified Activation Key via the Online Activation Service.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <returns>Undocumented</returns>
        Task OnlineActivateAsync(string activationKey);

        /// <summary>
        /// Attempts to activate the specified Activation Key via the Online Activation Service.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="state">State to be carried in the activation request, which can be handled by the licensing system and administrative platform.</param>
        [Obsolete("This method has been deprecated. Please use the asynchronous version of this method: OnlineActivateAsync", false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnlineActivate(string activationKey, object state);

        /// <summary>
        /// Attempts to activate the specified Activation Key via the Online Activation Service.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        [Obsolete("This method has been deprecated. Please use the asynchronous version of this method: OnlineActivateAsync", false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnlineActivate(string activationKey);
    }
}
