/*
 * Supplies a fresh XmlInformation whose Version is SBGlobalConstants.XML_Version, to serve as a
 * repository's default object.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlInformationReaders
{
    using BraveNo.Repository.Data.Factory.Interfaces;
    using BelvaTro.Revit.SmartBrowser;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    public class XmlInformationDefaultFactory : IFactory<XmlInformation>
    {
        public XmlInformation Construct()
        {
            return new XmlInformation() { Version = SBGlobalConstants.XML_Version };
        }
    }
}
