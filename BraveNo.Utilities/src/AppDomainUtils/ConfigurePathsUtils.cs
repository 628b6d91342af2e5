using BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Utilities
{
    public static class ConfigurePathsUtils
    {
        /// <summary>
        /// The folder under which the tools keep their configurations: the product's application
        /// data folder.
        /// </summary>
        public static string GetConfigurationsFolderPath()
        {
            return ApplicationData.GetApplicationDataAndToolFolder();
        }
    }
}
