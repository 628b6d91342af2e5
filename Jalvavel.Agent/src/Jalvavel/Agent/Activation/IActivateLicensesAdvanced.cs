using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Activation
{
    /// <summary>
    /// CLSCompliant(false) keeps this interface out of the CLS compliance checks, so members here
    /// need not follow CLS rules.
    /// </summary>
    [CLSCompliant(false)]
    public interface IActivateLicensesAdvanced : IHideObjectMembers
    {
        /// <summary>
        /// Blocking.
        /// </summary>
        byte[] CreateDeferredRequest(string activationKey, object state);


        /// <summary>
        /// Useful in circumstancs where Device is air gapped
        /// </summary>
        string CreateManualActivationRequest(string activationKey, object state);
        // ReSharper disable once UnusedMemberInSuper.Global
        /// <summary>
        /// Async Version: Async version available for apps that use await.
        /// </summary>
        Task<byte[]> SendDeferredRequestAsync(byte[] requestBlob);

        /// <summary>
        /// Kept only so existing callers still compile. Its replacement takes the number of
        /// previous attempts, so the address can differ from one retry to the next.
        /// </summary>
        [Obsolete("Now parameterized by number previousAttempts, please use GenerateActivationAddress() instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        // ReSharper disable once UnusedMemberInSuper.Global
        Uri ActivationUrl { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        Uri GenerateActivationAddress(int previousAttempts);
    }
}
