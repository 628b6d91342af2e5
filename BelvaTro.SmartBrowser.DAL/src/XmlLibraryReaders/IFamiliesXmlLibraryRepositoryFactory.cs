namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    using BraveNo.Repository.Data.Factory.Interfaces;
    using BraveNo.Repository.Repositories.Interfaces;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    /// <summary>
    /// Makes the repository of a library's XML file.
    /// </summary>
    public interface IFamiliesXmlLibraryRepositoryFactory : IFactory<IRepository<Families>, LibraryLocation>
    {
    }

    /// <summary>
    /// Gives the location of a library file the user picks.
    /// </summary>
    public interface IExistingLibraryLocationProvider : BraveNo.Common.ValueProviders.Interfaces.IValueProvider<LibraryLocationFromLibraryXMLProviderArgs, LibraryLocation>
    {
    }
}
