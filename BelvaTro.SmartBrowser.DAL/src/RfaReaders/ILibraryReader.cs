namespace BelvaTro.SmartBrowser.DAL.RfaReaders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader;

    /// <summary>
    /// Reads or synchronises a library as its arguments ask.
    /// </summary>
    public interface ILibraryReader : IValueProvider<LibraryReaderArgs, RfaReaderResult>
    {
    }
}
