using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace BraveNo.Revit.Extentions.AppVerCheckUtils
{
    /// <summary>
    /// Whether a newer build of an add-in is published. The vendor's web service is asked for the
    /// app's entry, GET {address}public/apps/{app short name}?package={package id}: JSON with
    /// Version ("major.minor.build") and InstallerUrl. The address is the same setting the dock
    /// reads: the environment variable DRANOVIO_WEBSERVICE, else http://127.0.0.1:8780/.
    /// </summary>
    public static class VersionCheck
    {
        public const string SettingName = "DRANOVIO_WEBSERVICE";

        public static string WebServiceAddress { get; set; } = Environment.GetEnvironmentVariable(SettingName) ?? "http://127.0.0.1:8780/";

        [DataContract]
        private class PublishedApp
        {
            [DataMember] public string Version { get; set; }
            [DataMember] public string InstallerUrl { get; set; }
        }

        /// <summary>
        /// True when the published build is newer than major.minor.build; url then gets its
        /// download address. No answer (service unreachable, no entry, bad data) means no update.
        /// </summary>
        public static bool IsUpdateRequiredForCurrentBuild(string appShortName, ref string url, string packageId, int versionMinor, int versionMajor, int versionBuild)
        {
            try
            {
                var request = WebRequest.Create(WebServiceAddress.TrimEnd('/') + "/public/apps/" + Uri.EscapeDataString(appShortName) + "?package=" + Uri.EscapeDataString(packageId ?? ""));
                request.Timeout = 5000;
                PublishedApp app;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    app = (PublishedApp)new DataContractJsonSerializer(typeof(PublishedApp)).ReadObject(stream);
                }
                if (Version.Parse(app.Version) <= new Version(versionMajor, versionMinor, versionBuild))
                    return false;
                url = app.InstallerUrl ?? url;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The update button's text: a package of several components is updated as a whole.
        /// </summary>
        public static string GetUpdateFunctionName(int componentsCount, string packageDisplayName)
        {
            return componentsCount > 1 ? "Update " + packageDisplayName : "Update";
        }
    }
}
