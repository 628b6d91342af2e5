/*
 * Builds an XML file repository of Families for a library location, reading the file at its
 * StorageLocation and using DefaultFamiliesFactory as the default factory.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    using BraveNo.Repository.Data.Factory.Interfaces;
    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Data.Xml.Interfaces;
    using BraveNo.Repository.Repositories.Implementations;
    using BraveNo.Repository.Repositories.Interfaces;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;
    using System.Collections.Generic;
    public class FamiliesXmlLibraryRepositoryFactory : IFamiliesXmlLibraryRepositoryFactory
    {
        public IRepository<Families> Construct(LibraryLocation libraryLocation)
        {
            try
            {
                // No extra readers are supplied; the list stays empty.
                List<IXmlReader<Families>> additionalReaders = new();
                IXmlReader<Families> familiesXmlReader = new XmlFullReaderAdditionalReaders<Families>(libraryLocation.StorageLocation, additionalReaders, false, true);
                return new XmlFileRepository<Families>(libraryLocation.StorageLocation, familiesXmlReader, new DefaultFamiliesFactory());
            }
            catch { }
            return null;
        }
    }
    public class DefaultFamiliesFactory : IFactory<Families>
    {
        public Families Construct()
        {
            // Family starts as an empty list, so callers can enumerate or add to it without a null
            // check.
            return new Families() { Family = new List<oFamily>() };
        }
    }
}
