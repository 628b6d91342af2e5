/*
 * Fetches the app store source by reading its URL from constants and deserializing JSON from that
 * URL, but only when the server connection check passes. It returns null when offline, and also on
 * any exception, which is logged.
 */
using System;

using DranoVio.Data.Interfaces;
using DranoVio.Themes;
using Ac21.T4RDock.Models.DTO;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services.Utils;

namespace DranoVio.Data.Repositories
{
    public class AppSourceRepsitory : IAppStoreSourceRepository
    {
        public AppStoreSource GetAppStoreSource()
        {
            AppStoreSource appStoreSource = null;

            try
            {
                LoggerInternal.WriteLine($"Appstore source retrieve started.");

                string appstoreUrl = AppStoreSourceConstants.GetAppStoreSourceUrl();

                if (InternetConnectionService.ServerConnectionAvailable())
                {
                    appStoreSource = JsonDeserializer<AppStoreSource>.DeserializeJsonFromUrl(appstoreUrl);
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine($"Appstore source retrieve failed.", ex);
            }

            return appStoreSource;
        }
    }
}
