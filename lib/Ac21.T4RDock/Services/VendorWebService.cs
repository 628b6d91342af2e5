using System;

namespace Ac21.T4RDock.Services
{
    /// <summary>
    /// Where the dock reaches the vendor's web service: the address of the local stand-in
    /// (stubs/WebService), from the environment variable DRANOVIO_WEBSERVICE, else
    /// http://127.0.0.1:8780/. Every vendor address the dock builds is sent there.
    /// </summary>
    public static class VendorWebService
    {
        public const string SettingName = "DRANOVIO_WEBSERVICE";

        public static string BaseAddress { get; set; } = Environment.GetEnvironmentVariable(SettingName) ?? "http://127.0.0.1:8780/";

        /// <summary>
        /// Keeps the path and query of a vendor address and puts the stand-in's address before
        /// them, e.g. https://host/actions/activation gives http://127.0.0.1:8780/actions/activation.
        /// </summary>
        public static string Redirect(string vendorUrl)
        {
            return BaseAddress.TrimEnd('/') + new Uri(vendorUrl).PathAndQuery;
        }
    }
}
