using System;
using System.Collections.Generic;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Models.DTO;
using Ac21.T4RDock.Models.ExtensionMethods;
using System.Linq;

namespace Ac21.T4RDock.Models
{
    /// <summary>
    /// A product of the store: a product with its apps (Features) or a group of products.
    /// </summary>
    public class ProductModel : ModelBase
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public ProductType Type { get; set; }
        public string Version { get; set; }
        public string VersionHash { get; set; }
        public string AppShortName { get; set; }
        public string AppShortNameInternal => AppShortName?.ToLower();
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string Changelog { get; set; }
        public string Date { get; set; }
        public long Size { get; set; }
        public string IconUrl { get; set; }
        public string IconLocation { get; set; }
        public string BuyAppUrl { get; set; }
        public string WhatsNewUrl { get; set; }
        public string HelpUrl { get; set; }
        public string AboutProductUrl { get; set; }
        public string VideoUrl { get; set; }
        public string InstallerUrl { get; set; }
        public string RevitToolbarPanelName { get; set; }
        public string RevitToolbarTabName { get; set; }
        public bool IsRootProduct { get; set; }
        public AppCommercialType ProductCommerceType { get; set; }
        public TrialType TrialType { get; set; }
        public AppActivationStatus ActivationStatus { get; set; }
        public LicenseType LicenseType { get; set; }
        public DateTime ValidUntil { get; set; }
        public DateTime MaintenanceValidUntil { get; set; }

        public List<AppModel> Features { get; set; } = new List<AppModel>();
        public List<ProductModel> Products { get; set; } = new List<ProductModel>();
        public List<ProductModel> ProductGroups { get; set; } = new List<ProductModel>();

        public ProductModel()
        {
        }

        /// <summary>
        /// Copies a catalogue entry; its apps and products are filled in by the repository.
        /// </summary>
        public ProductModel(ProductDescription description)
        {
            Guid = description.Guid;
            Name = description.Name;
            Type = description.Type;
            Version = description.Version;
            VersionHash = description.VersionHash;
            AppShortName = description.AppShortName;
            Description = description.Description;
            ShortDescription = description.ShortDescription;
            Changelog = description.Changelog;
            Date = description.Date;
            Size = description.Size;
            IconUrl = description.IconUrl;
            BuyAppUrl = description.BuyAppUrl;
            WhatsNewUrl = description.WhatsNewUrl;
            HelpUrl = description.HelpUrl;
            AboutProductUrl = description.AboutProductUrl;
            VideoUrl = description.VideoUrl;
            InstallerUrl = description.InstallerUrl;
            RevitToolbarPanelName = description.RevitToolbarPanelName;
            RevitToolbarTabName = description.RevitToolbarTabName;
            IsRootProduct = description.IsRoot;
            ProductCommerceType = description.CommerceType;
            TrialType = description.TrialType;
        }

        /// <summary>
        /// Every app of the product (or group) is installed.
        /// </summary>
        public bool IsInstalled()
        {
            var apps = this.GetSingleApps();
            return apps.Count > 0 && apps.All(a => a.IsInstalled());
        }

        public bool IsAnyInstalled()
        {
            return this.GetSingleApps().Any(a => a.IsInstalled());
        }

        /// <summary>
        /// The product, or one of its apps, holds a licence in force.
        /// </summary>
        public bool IsAnyActivated()
        {
            return AppModel.IsActivatedStatus(ActivationStatus) || this.GetSingleApps().Any(a => a.IsActivated());
        }

        public bool IsFree()
        {
            var apps = this.GetSingleApps();
            return ProductCommerceType == AppCommercialType.StandaloneFree || (apps.Count > 0 && apps.All(a => a.IsFree()));
        }

        public bool IsNetworkLicense()
        {
            return AppModel.IsNetworkType(LicenseType) || this.GetSingleApps().Any(a => a.IsNetworkLicense());
        }
    }
}
