using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Services.Logger;

namespace Ac21.T4RDock.Models
{
    /// <summary>
    /// One tool (add-in assembly) of a product, installed or offered by the store.
    /// </summary>
    public class AppModel : ModelBase
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string AppShortName { get; set; }
        public string AppShortNameInternal => AppShortName?.ToLower();
        public string Version { get; set; }
        public string VersionHash { get; set; }
        public string RevitVersion { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string Changelog { get; set; }
        public string Date { get; set; }
        public long Size { get; set; }
        public string IconUrl { get; set; }
        public string BuyAppUrl { get; set; }
        public string WhatsNewUrl { get; set; }
        public string HelpUrl { get; set; }
        public string AboutProductUrl { get; set; }
        public string InstallerUrl { get; set; }
        public bool IsRoot { get; set; }
        public AppCommercialType AppCommerceType { get; set; }
        public AppStoreStatus AppInstallStatus { get; set; }
        public AppActivationStatus ActivationStatus { get; set; }
        public LicenseType LicenseType { get; set; }
        public DateTime ValidUntil { get; set; }

        public string AppConfigLocation { get; set; }
        public string AssemblyName { get; set; }
        public string AssemblyLocation { get; set; }
        public string ClassName { get; set; }
        public Assembly Assembly { get; set; }

        public bool IsVisibleInAppWindow { get; set; } = true;
        public bool IsVisibleInRevitRibbon { get; set; }
        public bool CreateRevitToolbar { get; set; }
        public string RevitToolbarPanelName { get; set; }
        public string RevitToolbarTabName { get; set; }
        public bool Uninstall { get; set; }
        public bool RecentlyInstalled { get; set; }

        public List<string> BelongsToProducts { get; set; } = new List<string>();
        public List<string> BelongsToProductGroups { get; set; } = new List<string>();

        public AppModel()
        {
        }

        /// <summary>
        /// Makes the app that a catalogue entry without child products stands for.
        /// </summary>
        public AppModel(ProductModel product)
        {
            Guid = product.Guid;
            Name = product.Name;
            AppShortName = product.AppShortName;
            Version = product.Version;
            VersionHash = product.VersionHash;
            Description = product.Description;
            ShortDescription = product.ShortDescription;
            Changelog = product.Changelog;
            Date = product.Date;
            Size = product.Size;
            IconUrl = product.IconUrl;
            BuyAppUrl = product.BuyAppUrl;
            WhatsNewUrl = product.WhatsNewUrl;
            HelpUrl = product.HelpUrl;
            AboutProductUrl = product.AboutProductUrl;
            InstallerUrl = product.InstallerUrl;
            IsRoot = product.IsRootProduct;
            AppCommerceType = product.ProductCommerceType;
            RevitToolbarPanelName = product.RevitToolbarPanelName;
            RevitToolbarTabName = product.RevitToolbarTabName;
        }

        /// <summary>
        /// Installed and not marked for uninstall.
        /// </summary>
        public bool IsInstalled()
        {
            return (AppInstallStatus == AppStoreStatus.Installed || AppInstallStatus == AppStoreStatus.NewVersionAvailable) && !Uninstall;
        }

        public bool IsFree()
        {
            return AppCommerceType == AppCommercialType.StandaloneFree;
        }

        /// <summary>
        /// Holds a licence in force.
        /// </summary>
        public bool IsActivated() => IsActivatedStatus(ActivationStatus);

        public bool IsNetworkLicense() => IsNetworkType(LicenseType);

        internal static bool IsActivatedStatus(AppActivationStatus status)
        {
            return status == AppActivationStatus.Trial || status == AppActivationStatus.Subscription || status == AppActivationStatus.Rental
                || status == AppActivationStatus.ActivatedTimeLimited || status == AppActivationStatus.ActivatedUnlimited;
        }

        internal static bool IsNetworkType(LicenseType type)
        {
            return type == LicenseType.Network || type == LicenseType.SubscriptionNetwork || type == LicenseType.Perpetual;
        }

        /// <summary>
        /// Loads the tool's assembly from its install folder; a failure leaves Assembly null.
        /// </summary>
        public void LoadAssembly()
        {
            try
            {
                string location = AssemblyLocation;
                if (string.IsNullOrWhiteSpace(location) && !string.IsNullOrWhiteSpace(AppConfigLocation) && !string.IsNullOrWhiteSpace(AssemblyName))
                {
                    location = Path.Combine(AppConfigLocation, AssemblyName);
                }
                if (!string.IsNullOrWhiteSpace(location) && File.Exists(location))
                {
                    Assembly = Assembly.LoadFrom(location);
                    AssemblyLocation = location;
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine($"Loading assembly of {Name} failed.", ex);
            }
        }
    }
}
