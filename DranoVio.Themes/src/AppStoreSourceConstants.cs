using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Services;

namespace DranoVio.Themes
{
   /// <summary>
   /// Builds the vendor's web addresses from the selected theme's vendor value. When the theme
   /// gives no vendor, that value is "ZALTEZA".
   /// </summary>
   public class AppStoreSourceConstants
    {
     

        private static string AppStoreSourceUrl = VendorWebService.Redirect("http://api.dock.vendor.example/public/vendors/");
        public static string SupportRequestUrl = VendorWebService.Redirect("http://vendor.example/v1/products/dock/support");

        public static string GetAppStoreSourceUrl()
        {
            string vendor = ThemeManager.GetVendorValue();
            string revit_version = AppInstallConstants.CurrentRevitVersion;
            
            // For example, vendor ZALTEZA gives ".../vendors/ZALTEZA/products?year=" followed by
            // the current version string.
            string result = AppStoreSourceUrl + vendor + "/products?year=" + revit_version;
            return result;
        }

        public static string GetIntroUrl()
        {
            string vendor = ThemeManager.GetVendorValue();
            string result = AppStoreSourceUrl + vendor + "/intro";
            return result;
        }
        public static string GetMaintenanceDatesUrl()
        {
            string vendor = ThemeManager.GetVendorValue();
            // The result ends in "?", so any text appended to it becomes the query string.
            string result = AppStoreSourceUrl + vendor + "/subscriptions?";
            return result;
        }
        public static string GetNewsfeedUrl()
        {
            string vendor = ThemeManager.GetVendorValue();
            string result = AppStoreSourceUrl + vendor + "/feed";
            return result;
        }
      
    }
}
