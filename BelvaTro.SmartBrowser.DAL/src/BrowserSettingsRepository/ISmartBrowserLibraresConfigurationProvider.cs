namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BraveNo.Repository.Repositories.Interfaces;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;

    /// <summary>
    /// Smart browser session settings data provider.
    /// </summary>
    public interface ISmartBrowserLibraresConfigurationProvider
        : IProvider<BrowserLibrariesConfiguration>
    {
        /// <summary>
        /// Gets or sets a session settings xml repository.
        /// </summary>
        IRepository<BrowserLibrariesConfiguration> LocalRepository { get; set; }

        /// <summary>
        /// Gets or sets a company settings xml repository.
        /// </summary>
        IRepository<BrowserLibrariesConfiguration> CompanyRepository { get; set; }

        /// <summary>
        /// Set a target path to library.
        /// </summary>
        /// <param name="libraryLocation">
        /// The library location.
        /// </param>
        void SetActive(LibraryLocation libraryLocation);
    }
}
