using BelvaTro.SmartBrowser.Mui;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters {
    /// <summary>
    /// The one root node every family is put under.
    /// </summary>
    public class EmptyFilter<T> : StringFilter<T> {
        public EmptyFilter() : base(SmartBrowserMui.GetString("globalCaptionCatalogFamilies", "Families")) {
            GUID = "0C4D6F2E-7B1A-4C55-9E0D-3A1F7B6C2E10";
        }
    }
}
