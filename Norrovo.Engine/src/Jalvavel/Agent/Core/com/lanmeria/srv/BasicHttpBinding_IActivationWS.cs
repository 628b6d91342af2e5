using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Web.Services.Protocols;

namespace Jalvavel.Agent.Core.com.lanmeria.srv
{
    /// <summary>
    /// Client of the activation web service. Its SOAP binding (namespace, action) is hidden, so
    /// the call goes through the protected entry.
    /// </summary>
    public class BasicHttpBinding_IActivationWS : SoapHttpClientProtocol
    {
        public event ActivateLicenseCompletedEventHandler ActivateLicenseCompleted;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateLicenseAsync(byte[] challenge, string argument)
        {
            object[] a = new object[] { challenge, argument };
            Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "65bf8e1181fb4644ad35d53b5dcac822", "fensadex", a, null, null);
        }
    }

    public delegate void ActivateLicenseCompletedEventHandler(object sender, ActivateLicenseCompletedEventArgs e);

    public class ActivateLicenseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        public ActivateLicenseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public byte[] Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (byte[])results[0];
            }
        }
    }

    /// <summary>
    /// Fault codes the activation service reports.
    /// </summary>
    public enum ActivationError
    {
        LicenseExpired,
        NumberOfActivationsExceeded,
        LicenseDisabled,
        DeviceChanged,
        TagsChanged,
        ProductIdMismatch,
        LinkedLicenseNoStorageDetected,
        LinkedLicenseAmbiguousStorageDetected,
        NonDistributorRuntime,
        InvalidVersion
    }
}
