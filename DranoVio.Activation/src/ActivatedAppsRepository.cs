using System;
using System.Collections.Generic;
using System.Linq;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services.Logger;
using DranoVio.Activation.Events;
using DranoVio.Activation.Services.LicenseKeyInfoPersistance;
using Jalvavel.Agent;
using Prism.Events;

namespace DranoVio.Activation
{
    /// <summary>
    /// The licences of the local licence store and of the network licence server, and the products
    /// they cover. ReadLicenses reads them again; so does ReloadActivatedAppsEvent.
    /// </summary>
    public class ActivatedAppsRepository
    {
        public ActivatedAppsRepository(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Subscribe(ReadLicenses);
        }

        /// <summary>
        /// Licences in force in the local store.
        /// </summary>
        public List<LicenseItemModel> Licenses { get; private set; } = new List<LicenseItemModel>();

        /// <summary>
        /// Licences of the local store that are due for renewal.
        /// </summary>
        public List<LicenseItemModel> EndedLicenses { get; private set; } = new List<LicenseItemModel>();

        /// <summary>
        /// The feature sets the network licence server grants, one list of app short names each.
        /// </summary>
        public List<List<string>> NetworkLicenses { get; private set; } = new List<List<string>>();

        /// <summary>
        /// The products each stand-alone key was bought for (LocalLicenseKeysInformation.xml).
        /// </summary>
        public LicensesKeysInfo LinensesInformation { get; private set; }

        /// <summary>
        /// Network licences are asked for only when the dock is set to use them. A store that cannot
        /// be read gives empty lists.
        /// </summary>
        public void ReadLicenses()
        {
            LoadStandaloneKeysProductInformation();
            try
            {
                Licenses = LicenseRepository.RetrieveAllLicenses(SpAgent.Product);
                EndedLicenses = LicenseRepository.RetrieveEndedLicenses(SpAgent.Product).ToList();
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Licence store read error", ex);
                Licenses = new List<LicenseItemModel>();
                EndedLicenses = new List<LicenseItemModel>();
            }

            foreach (LicenseItemModel license in Licenses)
            {
                license.ProductGuid = LinensesInformation?.LicsKeysInfos?.FirstOrDefault(k => string.Equals(k.Code, license.ActivationKey, StringComparison.OrdinalIgnoreCase))?.Guids.FirstOrDefault();
            }

            NetworkLicenses = SettingsModel.UseNetworkLicences ? new NetworkLicenseFeaturesExtractor().Extract() : new List<List<string>>();
        }

        public void LoadStandaloneKeysProductInformation()
        {
            try
            {
                LinensesInformation = LicensesKeysInfo.ConstructRepository().Load();
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Licence keys information read error", ex);
            }
        }

        /// <summary>
        /// The licence in force with the key (case ignored), or null.
        /// </summary>
        public LicenseItemModel GetLicenceByActivationKey(string activationKey)
        {
            return Licenses.Find(l => string.Equals(l.ActivationKey, activationKey, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets the app's status from the first licence in force that holds it; else a free app is
        /// OpenSource, an app of an ended licence Expired, and any other app Unknown (unlicensed).
        /// </summary>
        public void LoadAppActivationStatus(AppModel app)
        {
            LicenseItemModel license = Licenses.FirstOrDefault(l => HoldsApp(l, app));
            if (license != null)
            {
                app.ActivationStatus = license.LicenseLifeCycle;
                app.LicenseType = LicenseType.Floating;
                app.ValidUntil = license.ValidUntil;
            }
            else if (app.IsFree())
            {
                app.ActivationStatus = AppActivationStatus.OpenSource;
            }
            else if (EndedLicenses.Any(l => HoldsApp(l, app)))
            {
                app.ActivationStatus = AppActivationStatus.Expired;
            }
            else
            {
                app.ActivationStatus = AppActivationStatus.Unknown;
                app.LicenseType = LicenseType.None;
            }
        }

        private static bool HoldsApp(LicenseItemModel license, AppModel app)
        {
            return license.Features.Any(f => f?.ToLower() == app.AppShortNameInternal);
        }
    }
}
