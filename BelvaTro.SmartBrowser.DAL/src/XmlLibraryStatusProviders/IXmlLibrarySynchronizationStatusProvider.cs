namespace BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BelvaTro.SmartBrowser.Models;

    /// <summary>
    /// Provides library synchronization state.
    /// </summary>
    public interface IXmlLibrarySynchronizationStatusProvider
        : IValueProvider<LibraryStatusProviderArgs, LibraryStatus>
    {
        /// <summary>
        /// Clear cache
        /// </summary>
        void ResetCache();
    }
}
