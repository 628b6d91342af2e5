/*
 * Supplies the default BrowserLibrariesConfiguration for the configuration repositories: a freshly
 * constructed instance on each call, with whatever defaults its own constructor sets.
 */
namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository
{
    using BraveNo.Repository.Data.Factory.Interfaces;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;

    /// <summary>
    /// Session browser setttings configuration factory
    /// </summary>
    internal class DefaultBrowserLibrariesConfigFactory : IFactory<BrowserLibrariesConfiguration>
    {
        /// <inheritdoc />
        public BrowserLibrariesConfiguration Construct()
        {
            return new BrowserLibrariesConfiguration();
        }
    }
}
