namespace BraveNo.Utilities.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx.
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
                    resourceMan = new global::System.Resources.ResourceManager("BraveNo.Utilities.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ApplicationData_ProductC22 => ResourceManager.GetString("ApplicationData_ProductC22", Culture);

        internal static string ApplicationData_SubProductC22 => ResourceManager.GetString("ApplicationData_SubProductC22", Culture);
    }
}
