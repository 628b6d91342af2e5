namespace BelvaTro.Revit.SmartBrowser.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx. The images are blank placeholders of the sizes the
    /// ribbon takes.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BelvaTro.Revit.SmartBrowser.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ApplicationData_ProductC70 => ResourceManager.GetString("ApplicationData_ProductC70", Culture);

        internal static string ApplicationData_SubProductC70 => ResourceManager.GetString("ApplicationData_SubProductC70", Culture);

        internal static string SoftwareName => ResourceManager.GetString("SoftwareName", Culture);

        internal static string SmartBrowser_LogFile => ResourceManager.GetString("SmartBrowser_LogFile", Culture);

        internal static global::System.Drawing.Bitmap Browser => new global::System.Drawing.Bitmap(32, 32);

        internal static global::System.Drawing.Bitmap Browser16 => new global::System.Drawing.Bitmap(16, 16);

        internal static global::System.Drawing.Bitmap RecommendedUpdate32 => new global::System.Drawing.Bitmap(32, 32);
    }
}
