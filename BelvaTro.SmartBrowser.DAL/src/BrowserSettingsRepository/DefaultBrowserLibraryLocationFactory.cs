namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository
{
    using BraveNo.Repository.Data.Factory.Interfaces;
    using BelvaTro.SmartBrowser.Models;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;

    /// <summary>
    /// Browser location factory
    /// </summary>
    internal class DefaultBrowserLibraryLocationFactory : IFactory<BrowserLibraryLocation>
    {
        private readonly SmartBrowserType _browserType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultBrowserLibraryLocationFactory"/> class.
        /// </summary>
        /// <param name="browserType">
        /// The browser type.
        /// </param>
        public DefaultBrowserLibraryLocationFactory(SmartBrowserType browserType)
        {
            _browserType = browserType;
        }

        /// <summary>
        /// Construct default browser library location
        /// </summary>
        /// <returns>
        /// The <see cref="BrowserLibraryLocation"/>.
        /// </returns>
        public BrowserLibraryLocation Construct()
        {
            var result = new BrowserLibraryLocation();
            // Every browser type other than ExternalSmartBrowser falls through to Local, so a new
            // enum member defaults to Local too.
            result.BrowserLibraryType = _browserType == SmartBrowserType.ExternalSmartBrowser
                                            ? BrowserLibraryType.External
                                            : BrowserLibraryType.Local;

            return result;
        }
    }
}
