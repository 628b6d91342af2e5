using System.Collections.Generic;

namespace Ac21.T4RDock.Models.DTO
{
    /// <summary>
    /// The store catalogue (JSON of <c>products?year=</c>): every product, app and group, and the dock itself.
    /// </summary>
    public class AppStoreSource
    {
        public List<ProductDescription> Products { get; set; }
        public DockModel Dock { get; set; }
    }

    /// <summary>
    /// One catalogue entry. An entry without Products and Features is an app; Features lists a
    /// product's app guids, Products a group's product guids.
    /// </summary>
    public class ProductDescription
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public ProductType Type { get; set; }
        public List<string> Features { get; set; } = new List<string>();
        public List<string> Products { get; set; } = new List<string>();
        public string Version { get; set; }
        public string VersionHash { get; set; }
        public string AppShortName { get; set; }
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
        public string VideoUrl { get; set; }
        public string InstallerUrl { get; set; }
        public string RevitToolbarPanelName { get; set; }
        public string RevitToolbarTabName { get; set; }
        public bool IsRoot { get; set; }
        public AppCommercialType CommerceType { get; set; }
        public TrialType TrialType { get; set; }
    }

    /// <summary>
    /// The dock's own release in the catalogue.
    /// </summary>
    public class DockModel
    {
        public string Version { get; set; }
        public string IsCriticalUpdate { get; set; }
        public string InstallerUrl { get; set; }
    }
}
