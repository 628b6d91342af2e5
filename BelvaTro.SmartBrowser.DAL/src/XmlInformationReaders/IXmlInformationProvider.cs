namespace BelvaTro.SmartBrowser.DAL.XmlInformationReaders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    /// <summary>
    /// Gives a library's header, as the user fills or confirms it; null when cancelled.
    /// </summary>
    public interface IXmlInformationProvider : IValueProvider<XmlInformationProviderArgs, XmlInformation>
    {
    }
}
